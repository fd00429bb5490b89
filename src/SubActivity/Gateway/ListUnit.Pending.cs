// Issue 5: the screens ListUnit opens belong to later issues (7 Unit.Add, 8 RS-485 settings, 9 ScheduleData2,
// 12 AutoAdd) and are not in this build yet. These empty screens stand in for them until then; delete each
// class when its issue brings the real one in (AutoAdd and Unit.Add are partial and merge with the real ones).
using Android.App;

namespace PelteLin.SubActivity.Mode { public partial class AutoAdd : Activity { } }
namespace PelteLin.SubActivity.Unit { public partial class Add : Activity { } }
namespace PelteLin.SubActivity.Unit485
{
	public class SettingFOX_2001FR : Activity { }
	public class SettingFOX_2001FR_Main : Activity { }
	public class SettingDSFOX_XR10 : Activity { }
	public class ScheduleData2 : Activity { }
}

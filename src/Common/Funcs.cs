/*
 * Shared wait messages; M0002010 fills {0} with a seconds count.
 */
namespace PelteLin.Common
{
    // 공통 메시지
    public static class Funcs
    {
        public const string M0002005 = "잠시만 기다려 주세요.";
        public const string M0002010 = "최대 {0}초까지 시간이 소요 됩니다.";
    }
}

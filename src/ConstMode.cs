/*
 * Enums that give each RS-485 unit model its own names for the register or command values of its
 * readings and settings. Every member has an explicit value, so changing or reordering a member
 * changes the value it names. Models are kept in separate enums even where they share numbers,
 * because the same value can mean a different reading on another model.
 */
namespace PelteLin
{
    // 자동 동작 설정 : 단말별 레지스터 주소 (값은 코드의 주석 / 같은 단말의 Decode 정의)
    public partial class Const
    {
        /// <summary>
        /// Values are not consecutive, so casting a plain loop counter to this enum gives values
        /// with no member name.
        /// </summary>
        public enum eUnitCommand { READ_PRESENT_HUMIDITY = 0x48, READ_PRESENT_ILLUMINATION = 0x4C, READ_PRESENT_TEMPERATURE = 0x54, READ_PRESENT_CO2 = 0x5A }
        public enum eGTX32CCommand { READ_PRESENT_CO2 = 0x07, READ_PRESENT_TEMPERATURE = 0x08, READ_PRESENT_HUMIDITY = 0x09 }
        public enum eISTMNH200Command { READ_PRESENT_CO = 0x02, READ_PRESENT_NOx = 0x03 }
        public enum eFOX2001FRCommand { READ_PRESENT_TEMPERATURE = 0x00, READ_PRESENT_HUMIDITY = 0x01, READ_PRESENT_ILLUMINATION = 0x02 }
        public enum eEC10SoilCCommand { READ_PRESENT_TEMPERATURE = 0x00, READ_PRESENT_WATER = 0x01, READ_PRESENT_ELECTRICITY = 0x02, READ_PRESENT_NOx = 0x03, READ_PRESENT_K = 0x04 }
        public enum eECTHNKPHN01TR2Command { READ_PRESENT_WATER = 0x00, READ_PRESENT_TEMPERATURE = 0x01, READ_PRESENT_ELECTRICITY = 0x02, READ_PRESENT_PH = 0x03 }
        public enum epE200ACommand { READ_PRESENT_TEMPERATURE = 0x00, READ_PRESENT_PH = 0x01 }

        // AutoAdd2 (V2) 의 레지스터 이름
        public enum RS_TEMP_HUMI { HUMI = 0x48, TEMP = 0x54 }
        /// <summary>
        /// One named address for this model, the temperature reading.
        /// </summary>
        public enum DSFOX_XR10 { DSFOX_XR10_TEMP = 0x64 }
        /// <summary>
        /// Humidity and temperature share their values with RS_TEMP_HUMI; the two COLLECT members
        /// are the adjacent addresses for the collection minute and second.
        /// </summary>
        public enum FS_600R { HUMI = 0x48, TEMP = 0x54, COLLECT_MINUTE = 0x60, COLLECT_SECOND = 0x61 }
        public enum GTX32C_SOIL { GTX32C_SOIL_TEMP = 0x08, GTX32C_SOIL_HUMI = 0x09, GTX32C_SOIL_ELECTRICITY = 0x07 }
        public enum IS_TM_485_NH_200 { Brackish_Temp = 0x02, Brackish_Humidity = 0x03 }
        public enum ENV_TEMP_HUMI { ENV_TEMP_HUMI_TEMP = 0, ENV_TEMP_HUMI_HUMI = 1 }
        /// <summary>
        /// Holds the same numbers, 0 to 4, as eEC10SoilCCommand, but under different member names.
        /// </summary>
        public enum EC10_SOIL_C { ADDR_TEMP = 0, ADDR_HUMI = 1, ADDR_EC = 2, ADDR_PH = 3, ADDR_BAT = 4 }
        public enum pE_200A { ADDR_TEMP = 0, ADDR_HUMI = 1 }
        /// <summary>
        /// Numbering starts at 1, unlike most of the other per-model enums here.
        /// </summary>
        public enum PE_300 { EC = 1, PH = 2, Tempertrue = 3 }
        public enum ZL_7850R { Tempertrue = 0, En_cell = 1 }
        public enum FTM01 { ADDR_TEMP = 0, ADDR_HUMI = 1 }
        public enum CNT_TM100 { ADDR_WATER_TEMP = 0, ADDR_WATER_HUMI = 1 }
        public enum SM_BCT { ADDR_FLAME_SENSOR = 1, ADDR_INFRARED_SENSOR = 2, ADDR_SMOKE_SENSOR = 3 }
        public enum ENVIRONMENTAL { TEMP = 0, CO2 = 1, PM1 = 2, PM25 = 3, PM10 = 4 }
        /// <summary>
        /// Values run 0 to 12 and then jump to 18 for ADDR_VOC; 13 to 17 have no member.
        /// </summary>
        public enum CWT_SAQ { ADDR_TEMP = 0, ADDR_HUMI = 1, ADDR_SOLAR = 2, ADDR_LIGHT = 3, ADDR_DUST = 4, ADDR_NOISE = 5, ADDR_WEATHER_WS = 6, ADDR_WEATHER_WN = 7, ADDR_O2 = 8, ADDR_IR = 9, ADDR_PRESSURE = 10, ADDR_RELIEF_VOLTAGE = 11, ADDR_SO2 = 12, ADDR_VOC = 18 }
        /// <summary>
        /// Each value sets a single distinct bit (0x0001, 0x0100, 0x0200), so members can be
        /// combined with bitwise OR without overlapping, although the enum is not marked [Flags].
        /// </summary>
        public enum RM_5C2 { BIRD_MODE = 0x0001, DIG_HEATER = 0x0100, FILTER_HEATER = 0x0200 }
        public enum DI_W06 { ADDR_VALUE = 0 }
        /// <summary>
        /// Each member's value is the byte count in its name.
        /// </summary>
        public enum UNIT_485_PROTOCOL_SIZE { BYTE6 = 6, BYTE10 = 10 }
    }
}

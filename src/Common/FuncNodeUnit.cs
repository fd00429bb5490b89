/*
 * Builds the selectable list of reference units and converts reference values between the raw
 * integers a unit reports and scaled decimal values. GetRefMac keeps only units of certain types
 * and prefixes each name with its gateway's controllerName, found by MAC address in
 * BeanFactory.Current.listGateway. It then sorts the units and puts SA_IR1 gateways and one
 * parameterless NodeUnit in front. GetRefValueDivide scales a raw int down by a factor chosen from
 * the unit type and, for some types, the function or req_start_address. GetRefValueaMultiple
 * scales a string value up by the same factors and returns an int. Both scaling methods also copy
 * the unit's addressing into its ref_info fields before scaling.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelteLin.Common {
    /// <summary>
    /// Stateless static helpers; the only outside state read is BeanFactory.Current.listGateway in
    /// GetRefMac.
    /// </summary>
    internal class FuncNodeUnit {
		/** 참조 가능한 맥주소 */
		public static List<PelteLin.Models.NodeUnit> GetRefMac(List<PelteLin.Models.NodeUnit> plistNodeGroupUnit) {
			// Created before the try block so a failure in the filter, such as a null input list,
			// still returns an empty list rather than null.
			List<PelteLin.Models.NodeUnit> mListSetRefMac = new List<PelteLin.Models.NodeUnit>();
			try{
				// Only units whose eUnitType is in this list survive. Types handled by the scaling
				// methods but absent here, such as WIND_SPEED, FX_R4, IS_TM_485_NH_200 and
				// PR_3000_FSJT_N01, never appear in the result.
				mListSetRefMac = plistNodeGroupUnit.Where(n => n.eUnitType == PelteLin.Const.eUnitType.AUTONICS_THD ||
																n.eUnitType == PelteLin.Const.eUnitType.ZL_7850R ||
																n.eUnitType == PelteLin.Const.eUnitType.FTM01 ||
																n.eUnitType == PelteLin.Const.eUnitType.CNT_TM100 ||
																n.eUnitType == PelteLin.Const.eUnitType.CNT_TMC100 ||
																n.eUnitType == PelteLin.Const.eUnitType.ICTS_TEMP ||
																n.eUnitType == PelteLin.Const.eUnitType.CWT_SAQ ||
																/** 2021.07.13 : DI 디지털입력-D04, W06 추가 */
																n.eUnitType == PelteLin.Const.eUnitType.DI_W06 ||
																n.eUnitType == PelteLin.Const.eUnitType.DI_D04 ||
																/* 2018.06.28 : LORA통합자가진단 추가 */
																n.eUnitType == PelteLin.Const.eUnitType.EC10_SOIL_C ||
																n.eUnitType == PelteLin.Const.eUnitType.ECTHNKPH_N01_TR_2 ||
																n.eUnitType == PelteLin.Const.eUnitType.pE_200A ||
																n.eUnitType == PelteLin.Const.eUnitType.PE_300 ||
																n.eUnitType == PelteLin.Const.eUnitType.ENVIRONMENTAL_MON ||
																n.eUnitType == PelteLin.Const.eUnitType.ENVIRONMENT_SENSOR ||
																n.eUnitType == PelteLin.Const.eUnitType.ENV_TEMP_HUMI ||
																n.eUnitType == PelteLin.Const.eUnitType.CONOTEC_TEMP ||
																n.eUnitType == PelteLin.Const.eUnitType.CONOTEC_TEMP_HUMI ||
																n.eUnitType == PelteLin.Const.eUnitType.FOX_2001FR ||
																n.eUnitType == PelteLin.Const.eUnitType.FOX_300AR1 ||
																n.eUnitType == PelteLin.Const.eUnitType.FOX_8300R1 ||
																n.eUnitType == PelteLin.Const.eUnitType.DSFOX_XR10 ||
																n.eUnitType == PelteLin.Const.eUnitType.FS_600R ||
																n.eUnitType == PelteLin.Const.eUnitType.GTX32C ||
																n.eUnitType == PelteLin.Const.eUnitType.P5507 ||
																n.eUnitType == PelteLin.Const.eUnitType.JF_PRESSURE ||
																n.eUnitType == PelteLin.Const.eUnitType.PYR20 ||
																n.eUnitType == PelteLin.Const.eUnitType.ZTS_300AL_RA_N01 ||
																n.eUnitType == PelteLin.Const.eUnitType.ALS20 ||
																n.eUnitType == PelteLin.Const.eUnitType.KD5870B ||
																n.eUnitType == PelteLin.Const.eUnitType.RS_CO2_N01_2 ||
																n.eUnitType == PelteLin.Const.eUnitType.SM7870B ||
																n.eUnitType == PelteLin.Const.eUnitType.MC_220 ||
																n.eUnitType == PelteLin.Const.eUnitType.RELAY ||
																n.eUnitType == PelteLin.Const.eUnitType.RELAY_CONTROL ||
																n.eUnitType == PelteLin.Const.eUnitType.RM_30L ||
																n.eUnitType == PelteLin.Const.eUnitType.RM_5C2 ||
																n.eUnitType == PelteLin.Const.eUnitType.SENSOR ||
																n.eUnitType == PelteLin.Const.eUnitType.SM_420 ||
																n.eUnitType == PelteLin.Const.eUnitType.SM_BCT ||
																n.eUnitType == PelteLin.Const.eUnitType.V_485 ||
																n.eUnitType == PelteLin.Const.eUnitType.V_485_2 ||
																n.eUnitType == PelteLin.Const.eUnitType.V_485_LEN2 ||
																n.eUnitType == PelteLin.Const.eUnitType.V_485_SAVE ||
																n.eUnitType == PelteLin.Const.eUnitType.V_485_SAVE_2 ||
																n.eUnitType == PelteLin.Const.eUnitType.XKC_Y25_RS485
															).ToList();

				// Renames each kept unit to "controllerName/unit_name", sometimes with a suffix,
				// using the gateway whose mac_address equals the unit's.
				for (int i = 0; i < mListSetRefMac.Count; i++) {
					// Find returns null when no gateway shares the unit's mac_address, and every
					// branch below then leaves unit_name unchanged.
					PelteLin.Models.NodeUnit nodeUnit = mListSetRefMac[i];

					//AA device
					PelteLin.Models.NodeGateway nodeGetway = BeanFactory.Current.listGateway.Find(n => n.mac_address == nodeUnit.mac_address);

					// Only ENVIRONMENT_SENSOR gets purpose- and function-dependent suffixes; all
					// other kept types use the plain prefix in the default branch.
					switch (nodeUnit.eUnitType) {
						case PelteLin.Const.eUnitType.ENVIRONMENT_SENSOR:
							// For TEMPERATURE_HUMIDITY, function 1 adds "(온도)" and function 2 adds
							// "(습도)". For example, controller "C1" and unit "T" with function 2
							// give "C1/T(습도)". Any other function value leaves the name unchanged.
							// A null nodePurpose throws here and ends the whole method through the
							// catch.
							if (nodeUnit.nodePurpose.codeValue == PelteLin.Const.eEnvironmentSensor.TEMPERATURE_HUMIDITY.ToString()) {
								if (nodeUnit.function == 1) {
									if(nodeGetway != null)
										nodeUnit.unit_name = string.Format("{0}/{1}{2}", nodeGetway.controllerName, nodeUnit.unit_name, "(온도)");
								} else if (nodeUnit.function == 2) {
									if(nodeGetway != null)
										nodeUnit.unit_name = string.Format("{0}/{1}{2}", nodeGetway.controllerName, nodeUnit.unit_name, "(습도)");
								}
							} else if (nodeUnit.nodePurpose.codeValue == PelteLin.Const.eEnvironmentSensor.SUPPLY.ToString()) {
								// For SUPPLY, function 1 gets only the prefix, function 2 gets the
								// "(누적)" suffix, and other function values are left unchanged.
								if (nodeUnit.function == 1) {
									if(nodeGetway != null)
										nodeUnit.unit_name = string.Format("{0}/{1}", nodeGetway.controllerName, nodeUnit.unit_name);
								} else if (nodeUnit.function == 2) {
									if(nodeGetway != null)
										nodeUnit.unit_name = string.Format("{0}/{1}{2}", nodeGetway.controllerName, nodeUnit.unit_name, "(누적)");
								}
							} else {
								// Any other purpose of an ENVIRONMENT_SENSOR gets the plain
								// "controller/unit" form.
								if(nodeGetway != null)
									nodeUnit.unit_name = string.Format("{0}/{1}", nodeGetway.controllerName, nodeUnit.unit_name);
							}
						break;
						default:
							// Default naming for every other kept type, e.g. controller "C1" and
							// unit "P1" give "C1/P1".
							if(nodeGetway != null)
								nodeUnit.unit_name = string.Format("{0}/{1}", nodeGetway.controllerName, nodeUnit.unit_name);
							break;
					}
				}

				// Sorting runs on the renamed values, so units from the same controller sort
				// together because the controller name comes first. Units with no matching gateway
				// sort by their bare names among them.
				mListSetRefMac = mListSetRefMac.OrderBy(i => i.unit_name).ToList();

				//SA device
				var refSaNodeGetway = BeanFactory.Current.listGateway.Where(n => n.eFirmwareVersionType == PelteLin.Const.eFirmwareType.SA_IR1).ToList();
				if (refSaNodeGetway != null) {
					// Each gateway is inserted at index 0, so the SA entries end up ahead of the
					// sorted units in the reverse of their listGateway order. For example,
					// gateways G1 then G2 give [G2, G1, sorted units...].
					foreach (var item in refSaNodeGetway) {
						// The SA entry is built from the gateway's own mac_address and
						// controllerName, with the SA_IR1 type name passed as a string.
						mListSetRefMac.Insert(0, new PelteLin.Models.NodeUnit(item.mac_address, item.controllerName, PelteLin.Const.eUnitType.SA_IR1.ToString()));
					}
				}

				// Runs after the SA inserts, so on success the parameterless NodeUnit is always at
				// index 0, ahead of any SA entries.
				mListSetRefMac.Insert(0, new PelteLin.Models.NodeUnit());

			}
			catch (Exception e) {
				// The list is returned in whatever state it reached. An exception during renaming
				// yields the filtered list, partly renamed, unsorted and without the leading SA
				// and empty entries.
				FuncLog.LogWrite(e);
			}
			return mListSetRefMac;
		}

		/** 참조값 계산 나누기 */
		public static double GetRefValueDivide(int pRefValue, PelteLin.Models.NodeUnit pNodeUnitRef) {
			// Stays 0 when pNodeUnitRef is null, so a missing unit reads as zero rather than the
			// raw value.
			double mRefValue = 0;
			try {
				if (pNodeUnitRef != null) {
					// Because mRefValue is a double, every division below is floating point. For
					// example, 1500 / 1000 gives 1.5, not 1.
					mRefValue = pRefValue;

					// Records the unit's addressing on the unit itself before any scaling,
					// whatever its type. IN units fill ref_info_sensorType and ref_info_sensorNum,
					// UNIT485 units fill ref_info_function and ref_info_start_address, and other
					// locations leave all ref_info fields untouched.
					switch (pNodeUnitRef.eUnitLocation) {
						case PelteLin.Const.eUnitLocation.IN:
							pNodeUnitRef.ref_info_address = pNodeUnitRef.iUnit_id;
							pNodeUnitRef.ref_info_sensorType = pNodeUnitRef.function;
							pNodeUnitRef.ref_info_sensorNum = pNodeUnitRef.req_start_address;
							break;
						case PelteLin.Const.eUnitLocation.UNIT485:
							pNodeUnitRef.ref_info_address = pNodeUnitRef.iUnit_id;
							pNodeUnitRef.ref_info_function = pNodeUnitRef.function;
							pNodeUnitRef.ref_info_start_address = pNodeUnitRef.req_start_address;
							break;
					}

					// Picks the scale factor. Types without a case, and addresses without a case
					// inside the nested switches, return the raw value unchanged.
					switch (pNodeUnitRef.eUnitType) {
						// Relay, control and digital-input types are returned unscaled.
						case PelteLin.Const.eUnitType.RELAY:
						case PelteLin.Const.eUnitType.SENSOR:
						case PelteLin.Const.eUnitType.RELAY_CONTROL:
						case PelteLin.Const.eUnitType.RM_30L:
						case PelteLin.Const.eUnitType.MC_220:
						case PelteLin.Const.eUnitType.RM_5C2:
						/** 2021.07.13 : DI 디지털입력-D04, W06 추가 */
						case PelteLin.Const.eUnitType.DI_W06:
						case PelteLin.Const.eUnitType.DI_D04:
							break;
						case PelteLin.Const.eUnitType.JF_PRESSURE:
							// Example: raw 1500 becomes 1.5.
							mRefValue = mRefValue / 1000;
							break;
						case PelteLin.Const.eUnitType.WIND_SPEED:
						case PelteLin.Const.eUnitType.AUTONICS_THD:
						case PelteLin.Const.eUnitType.IS_TM_485_NH_200:
							// Example: raw 2534 becomes 25.34.
							mRefValue = mRefValue / 100;
							break;
						case PelteLin.Const.eUnitType.ZL_7850R:
							mRefValue = mRefValue / 10;
							break;
						case PelteLin.Const.eUnitType.FTM01:
							mRefValue = mRefValue / 10;
							break;
						case PelteLin.Const.eUnitType.ENVIRONMENT_SENSOR:
							//온도센서
							if (pNodeUnitRef.nodePurpose.codeValue == PelteLin.Const.eEnvironmentSensor.TEMPERATURE.ToString() ||
								pNodeUnitRef.nodePurpose.codeValue == PelteLin.Const.eEnvironmentSensor.TEMPERATURE_HUMIDITY.ToString()) {
								// Functions 1 and 2 of the temperature purposes are divided by
								// 100; any other function is returned as is. The
								// ILLUMINATION/WATERLEVEL branch below is empty, so those stay
								// raw.
								switch (pNodeUnitRef.function) {
									case 1:
									case 2:
										mRefValue = mRefValue / 100;
										break;
								}
							} else if (pNodeUnitRef.nodePurpose.codeValue == PelteLin.Const.eEnvironmentSensor.ILLUMINATION.ToString() ||
									   pNodeUnitRef.nodePurpose.codeValue == PelteLin.Const.eEnvironmentSensor.WATERLEVEL.ToString()) {

							} else if (pNodeUnitRef.nodePurpose.codeValue == PelteLin.Const.eEnvironmentSensor.SUPPLY.ToString()) {
								// SUPPLY divides by io_toggle_time, after first dividing by 1000
								// for function 2. For example, raw 6000 with function 2 and
								// io_toggle_time 3 gives 6 / 3 = 2. With io_toggle_time 0, the
								// floating division yields Infinity or NaN instead of throwing.
								switch (pNodeUnitRef.function) {
									case 1:
										mRefValue = mRefValue / pNodeUnitRef.io_toggle_time;
										break;
									case 2:
										mRefValue = (mRefValue / 1000) / pNodeUnitRef.io_toggle_time;
										break;
								}
							}
							break;
						case PelteLin.Const.eUnitType.FX_R4:
						case PelteLin.Const.eUnitType.PR_3000_FSJT_N01:
						case PelteLin.Const.eUnitType.ENV_TEMP_HUMI:
						case PelteLin.Const.eUnitType.CNT_TM100:
						case PelteLin.Const.eUnitType.CNT_TMC100:
							mRefValue = mRefValue / 10;
							break;
						case PelteLin.Const.eUnitType.CONOTEC_TEMP_HUMI:
						case PelteLin.Const.eUnitType.FOX_300AR1:
						case PelteLin.Const.eUnitType.FOX_8300R1:
							// Temperature at address 72 is returned raw, while humidity at address
							// 84 is divided by 10 (e.g. 655 gives 65.5).
							switch (pNodeUnitRef.req_start_address) {
								case 72:// 온도
									break;
								case 84:// 습도
									mRefValue = mRefValue / 10;
									break;
							}
							break;
						case PelteLin.Const.eUnitType.DSFOX_XR10:
							// Only address 100 is scaled; any other address of DSFOX_XR10 is
							// returned raw.
							switch (pNodeUnitRef.req_start_address)	{
								case 100:// 온도
									mRefValue = mRefValue / 10;
									break;
							}
							break;
						case PelteLin.Const.eUnitType.FS_600R:
							// Addresses 76 and 90 stay raw; 72 and 84 are divided by 10, the same
							// as the CONOTEC/FOX group.
							switch (pNodeUnitRef.req_start_address) {
								case 76:// 무게(g)
								case 90:// 강우센서
									break;
								case 72:// 온도
								case 84:// 습도
									mRefValue = mRefValue / 10;
									break;
							}
							break;
						case PelteLin.Const.eUnitType.GTX32C:
							// Address 7 stays raw; addresses 8 and 9 are divided by 10.
							switch (pNodeUnitRef.req_start_address) {
								case 7:// CO₂㎎/㎥ (0~20,000)
									break;
								case 8:// CO₂㎎/㎥ (0 ~19,000) 남은 수명
								case 9:// CO₂㎎/㎥ (0 ~19,000) 남은 수명
									mRefValue = mRefValue / 10;
									break;
							}
							break;
						case PelteLin.Const.eUnitType.SM_BCT:
							// Same address layout as SM_420 below, but addresses 2 and 3 use a
							// divisor of 10 here instead of 100.
							switch (pNodeUnitRef.req_start_address) {
								case 1:// 풍속 m/s(0 이상 60 이하)
									break;
								case 2:// 풍향 °(0 이상 359.9 이하)
								case 3:// 온도 ℃(-20 이상 60 이하)
									mRefValue = mRefValue / 10;
									break;
							}
							break;
						case PelteLin.Const.eUnitType.SM_420:
							// Addresses 2 and 3 are divided by 100, e.g. raw 2534 gives 25.34;
							// address 1 is returned raw.
							switch (pNodeUnitRef.req_start_address) {
								case 1:// 풍속 m/s(0 이상 15 이하)
									break;
								case 2://풍향 °(0 이상 359.9 이하)
								case 3://온도 ℃(-20 이상 60 이하)
									mRefValue = mRefValue / 100;
									break;
							}
							break;
						case PelteLin.Const.eUnitType.EC10_SOIL_C:
							// Three outcomes by address: 3 and 4 stay raw, 0 and 1 are divided by
							// 100, and 2 is divided by 1000 (e.g. 2500 gives 2.5).
							switch (pNodeUnitRef.req_start_address) {
								case 3:// CO₂ppm 0 ~ 50,000
								case 4:// 토양 수분 지수 :D/A 0 ~ 100
									break;
								case 0:// 토양 수분 % 참조 계산 
								case 1:// 토양 수분 DA 참조 계산 0 ~ 200
									mRefValue = mRefValue / 100;
									break;
								case 2:// 토양 유전율 참조 계산 % 참조 계산 1 ~ 500
									mRefValue = (mRefValue / 1000);
									break;
							}
							break;
						case PelteLin.Const.eUnitType.ECTHNKPH_N01_TR_2:
							// Addresses 0, 1 and 3 are all divided by 10; address 2 and any other
							// address stay raw.
							switch (pNodeUnitRef.req_start_address) {
								case 0:// :온도 2 - 60  온도 참고 math처리
								case 1:// :토양 수분 0 - 100
									mRefValue = mRefValue / 10;
									break;
								case 3:// :pH 20 ~ 120 pH ,설명 참고.(3)
									mRefValue = mRefValue / 10;
									break;
							}
							break;
						case PelteLin.Const.eUnitType.pE_200A:
							// Both listed addresses, 0 and 1, are divided by 100.
							switch (pNodeUnitRef.req_start_address) {
								case 1:// 수위 가로
								case 0:// 수위 세로
									mRefValue = mRefValue / 100;
									break;
							}
							break;
						case PelteLin.Const.eUnitType.PE_300:
							// Each PE_300 address has its own divisor: 1 stays raw, 2 is divided
							// by 100 (2534 gives 25.34), and 3 is divided by 10 (655 gives 65.5).
							switch (pNodeUnitRef.req_start_address) {
								case 1:// CO₂ppm 0 ~ 50,000
									break;
								case 2://온도1 - 20.00 ~ 60.00
									mRefValue = mRefValue / 100;
									break;
								case 3:// 습도 % 0.00 ~ 95.00
									mRefValue = mRefValue / 10;
									break;
							}
							break;
						case PelteLin.Const.eUnitType.ENVIRONMENTAL_MON:
							// Addresses 0 and 1 are divided by 10; addresses 2 to 4 stay raw.
							switch (pNodeUnitRef.req_start_address) {
								case 0:// 온도(×10)  값의 １０분의 1을 곱하여 사용   15 → 1.5(℃)
								case 1:// 습도(×10)  값의 １０분의 1을 곱하여 사용   5495 → 549.5(％)
									mRefValue = mRefValue / 10;
									break;
								case 2:// 조도 - 0000-9999  0-14749x  13100 → 13100x
								case 3:// 풍속  - 0000-9999  0-60m/s  20 → 20m/s
								case 4:// 강우  - 0-9999(%)  0000-9999  9511 → 9511%
									break;
							}
							break;
						case PelteLin.Const.eUnitType.CWT_SAQ:
							// Of the CWT_SAQ addresses, only 2 and 3 are divided by 10; every
							// other listed or unlisted address is returned raw.
							switch (pNodeUnitRef.req_start_address) {
								case 0:// CO₂ 0 ~ 10,000 ppm CO₂ ppm
								case 1:// PM 2.5 0 ~ 1,000 ㎍/㎥ PM 2.5 ㎍/㎥
								case 4:// CO₂ 평균 CO₂ Average ppm
								case 5:// PM 2.5 평균 PM 2.5 Average ㎍/㎥
								case 6:// 눈부심 0 ~ 무한 예) Glare 센서의 최대치는 350입니다. 값이 350 이상일 경우 Invalid 값으로 처리
								case 7:// 노면 상태 물=1, 마름=4, 결빙=5, Dirty 센서=6, Sand=7 노면 상태
								case 8:// 노면 온도 노면 온도(내림) ℃
								case 9:// 노면 온도(소수점 아래) 노면 온도(올림) ℃
								case 10:// 공기 온도 공기 온도
								case 11:// 결빙 단계 Frost 지수
								case 12:// Dirty 지수
								case 18:// 눈부심 지수
									break;
								case 2:// CO₂ 경보 상태 1/2=정상/경보(CO₂ ppm)
								case 3:// PM 2.5 경보 상태 1/2=정상/경보(PM 2.5 ㎍/㎥)
									mRefValue /= 10;
									break;
							}
							break;
					}
				}
			}
			catch (Exception e) {
				// On an exception the partly computed value is returned. This is the unscaled raw
				// value if the failure came before the scaling step, for example from a null
				// nodePurpose.
				FuncLog.LogWrite(e);
			}

			return mRefValue;
		}

		/** 참조값 계산 곱하기 */
		public static int GetRefValueaMultiple(PelteLin.Models.NodeUnit pNodeUnitRef, string pRefValue) {
			// Returned as 0 when pNodeUnitRef is null or when an exception occurs before the final
			// conversion.
			int mRefValue = 0;
			try {
				if (pNodeUnitRef != null) {
					double mDouble = PelteLin.ExternalMethod.ToDouble(pRefValue);
					// Fills the ref_info fields in the same way as GetRefValueDivide.
					switch (pNodeUnitRef.eUnitLocation) {
						case PelteLin.Const.eUnitLocation.IN:
							pNodeUnitRef.ref_info_address = pNodeUnitRef.iUnit_id;
							pNodeUnitRef.ref_info_sensorType = pNodeUnitRef.function;
							pNodeUnitRef.ref_info_sensorNum = pNodeUnitRef.req_start_address;
							break;
						case PelteLin.Const.eUnitLocation.UNIT485:
							pNodeUnitRef.ref_info_address = pNodeUnitRef.iUnit_id;
							pNodeUnitRef.ref_info_function = pNodeUnitRef.function;
							pNodeUnitRef.ref_info_start_address = pNodeUnitRef.req_start_address;
							break;
					}

					// Each factor here is the same number GetRefValueDivide divides by for the
					// same type, purpose, function and address, so this switch undoes that
					// scaling. For example, AUTONICS_THD "25.34" becomes 2534, which Divide turns
					// back into 25.34.
					switch (pNodeUnitRef.eUnitType) {
						case PelteLin.Const.eUnitType.JF_PRESSURE:
							// Example: "1.5" becomes 1500.
							mDouble = mDouble * 1000;
							break;
						case PelteLin.Const.eUnitType.WIND_SPEED:
						case PelteLin.Const.eUnitType.AUTONICS_THD:
						case PelteLin.Const.eUnitType.IS_TM_485_NH_200:
							mDouble = mDouble * 100;
							break;
						case PelteLin.Const.eUnitType.ZL_7850R:
							mDouble = mDouble * 10;
							break;
						case PelteLin.Const.eUnitType.FTM01:
							mDouble = mDouble * 10;
							break;
						case PelteLin.Const.eUnitType.ENVIRONMENT_SENSOR:
							//온도센서
							if (pNodeUnitRef.nodePurpose.codeValue == PelteLin.Const.eEnvironmentSensor.TEMPERATURE.ToString() ||
								pNodeUnitRef.nodePurpose.codeValue == PelteLin.Const.eEnvironmentSensor.TEMPERATURE_HUMIDITY.ToString()) {
								// Functions 1 and 2 are multiplied by 100, mirroring the
								// temperature branch of the division; illumination and water level
								// stay unscaled.
								switch (pNodeUnitRef.function) {
									case 1:
									case 2:
										mDouble = mDouble * 100;
										break;
								}
							} else if (pNodeUnitRef.nodePurpose.codeValue == PelteLin.Const.eEnvironmentSensor.ILLUMINATION.ToString() ||
									   pNodeUnitRef.nodePurpose.codeValue == PelteLin.Const.eEnvironmentSensor.WATERLEVEL.ToString()) {

							} else if (pNodeUnitRef.nodePurpose.codeValue == PelteLin.Const.eEnvironmentSensor.SUPPLY.ToString()) {
								// Branches on function, in the same way as GetRefValueDivide.
								switch (pNodeUnitRef.function) {
									case 1:
										// Example: "2" with io_toggle_time 3 gives 6.
										mDouble = mDouble * pNodeUnitRef.io_toggle_time;
										break;
									case 2:
										// Reverses the division's order of steps: multiplying by
										// io_toggle_time and then by 1000 means "2" with
										// io_toggle_time 3 gives 6000, the raw value of the
										// division example.
										mDouble = (mDouble * pNodeUnitRef.io_toggle_time) * 1000;
										break;
								}
							}
							break;
						case PelteLin.Const.eUnitType.FX_R4:
						case PelteLin.Const.eUnitType.PR_3000_FSJT_N01:
						case PelteLin.Const.eUnitType.ENV_TEMP_HUMI:
						case PelteLin.Const.eUnitType.CNT_TM100:
						case PelteLin.Const.eUnitType.CNT_TMC100:
							mDouble = mDouble * 10;
							break;
						case PelteLin.Const.eUnitType.CONOTEC_TEMP_HUMI:
						case PelteLin.Const.eUnitType.FOX_300AR1:
						case PelteLin.Const.eUnitType.FOX_8300R1:
							// Address 84 is multiplied by 10 and address 72 is left as parsed,
							// matching the division.
							switch (pNodeUnitRef.req_start_address) {
								case 72:// 온도
									break;
								case 84:// 습도
									mDouble = mDouble * 10;
									break;
							}
							break;
						case PelteLin.Const.eUnitType.DSFOX_XR10:
							switch (pNodeUnitRef.req_start_address) {
								case 100:// 온도
									mDouble = mDouble * 10;
									break;
							}
							break;
						case PelteLin.Const.eUnitType.FS_600R:
							switch (pNodeUnitRef.req_start_address) {
								case 76:// 무게(g)
								case 90:// 강우센서
									break;
								case 72:// 온도
								case 84:// 습도
									mDouble = mDouble * 10;
									break;
							}
							break;
						case PelteLin.Const.eUnitType.GTX32C:
							// Addresses 8 and 9 are multiplied by 10, and address 7 is unchanged.
							switch (pNodeUnitRef.req_start_address) {
								case 7:// CO₂㎎/㎥ (0~20,000)
									break;
								case 8:// CO₂㎎/㎥ (0 ~19,000) 남은 수명
								case 9:// CO₂㎎/㎥ (0 ~19,000) 남은 수명
									mDouble = mDouble * 10;
									break;
							}
							break;
						case PelteLin.Const.eUnitType.SM_BCT:
							switch (pNodeUnitRef.req_start_address) {
								case 1:// 풍속 m/s(0 이상 60 이하)
									break;
								case 2:// 풍향 °(0 이상 359.9 이하)
								case 3:// 온도 ℃(-20 이상 60 이하)
									mDouble = mDouble * 10;
									break;
							}
							break;
						case PelteLin.Const.eUnitType.SM_420:
							// The factor is 100 here, unlike the 10 used for SM_BCT.
							switch (pNodeUnitRef.req_start_address) {
								case 1:// 풍속 m/s(0 이상 15 이하)
									break;
								case 2://풍향 °(0 이상 359.9 이하)
								case 3://온도 ℃(-20 이상 60 이하)
									mDouble = mDouble * 100;
									break;
							}
							break;
						case PelteLin.Const.eUnitType.EC10_SOIL_C:
							// Address 2 uses 1000, addresses 0 and 1 use 100, and addresses 3 and
							// 4 stay as parsed, mirroring the three outcomes in the division.
							switch (pNodeUnitRef.req_start_address) {
								case 3:// CO₂ppm 0 ~ 50,000
								case 4:// 토양 수분 지수 :D/A 0 ~ 100
									break;
								case 0:// 토양 수분 % 참조 계산 
								case 1:// 토양 수분 DA 참조 계산 0 ~ 200
									mDouble = mDouble * 100;
									break;
								case 2:// 토양 유전율 참조 계산 % 참조 계산 1 ~ 500
									mDouble = (mDouble * 1000);
									break;
							}
							break;
						case PelteLin.Const.eUnitType.ECTHNKPH_N01_TR_2:
							switch (pNodeUnitRef.req_start_address) {
								case 0:// :온도 2 - 60  온도 참고 math처리
								case 1:// :토양 수분 0 - 100
									mDouble = mDouble * 10;
									break;
								case 3:// :pH 20 ~ 120 pH ,설명 참고.(3)
									mDouble = mDouble * 10;
									break;
							}
							break;
						case PelteLin.Const.eUnitType.pE_200A:
							switch (pNodeUnitRef.req_start_address) {
								case 1:// 수위 보조
								case 0:// 수위 기준
									mDouble = mDouble * 100;
									break;
							}
							break;
						case PelteLin.Const.eUnitType.PE_300:
							// Address 2 is multiplied by 100 and address 3 by 10, so "25.34" at
							// address 2 gives 2534.
							switch (pNodeUnitRef.req_start_address) {
								case 1:// CO₂ppm 0 ~ 50,000
									break;
								case 2://온도 - 20.00 ~ 60.00
									mDouble = mDouble * 100;
									break;
								case 3:// 습도 % 0.00 ~ 95.00
									mDouble = mDouble * 10;
									break;
							}
							break;
						case PelteLin.Const.eUnitType.ENVIRONMENTAL_MON:
							switch (pNodeUnitRef.req_start_address) {
								case 0:// 온도(×10)  값의 １０분의 1을 곱하여 사용   15 → 1.5(℃)
								case 1:// 습도(×10)  값의 １０분의 1을 곱하여 사용   5495 → 549.5(％)
									mDouble = mDouble * 10;
									break;
								case 2:// 조도 - 0000-9999  0-14749x  13100 → 13100x
								case 3:// 풍속  - 0000-9999  0-60m/s  20 → 20m/s
								case 4:// 강우  - 0-9999(%)  0000-9999  9511 → 9511%
									break;
							}
							break;
						case PelteLin.Const.eUnitType.CWT_SAQ:
							// Only addresses 2 and 3 are multiplied, mirroring the division.
							switch (pNodeUnitRef.req_start_address) {
								case 0:// CO₂ 0 ~ 10,000 ppm CO₂ ppm
								case 1:// PM 2.5 0 ~ 1,000 ㎍/㎥ PM 2.5 ㎍/㎥
								case 4:// CO₂ 평균 CO₂ Average ppm
								case 5:// PM 2.5 평균 PM 2.5 Average ㎍/㎥
								case 6:// 눈부심 0 ~ 무한 예) Glare 센서의 최대치는 350입니다. 값이 350 이상일 경우 Invalid 값으로 처리
								case 7:// 노면 상태 물=1, 마름=4, 결빙=5, Dirty 센서=6, Sand=7 노면 상태
								case 8:// 노면 온도 노면 온도(내림) ℃
								case 9:// 노면 온도(소수점 아래) 노면 온도(올림) ℃
								case 10:// 공기 온도 공기 온도
								case 11:// 결빙 단계 Frost 지수
								case 12:// Dirty 지수
								case 18:// 눈부심 지수
									break;
								case 2:// CO₂ 경보 상태 1/2=정상/경보(CO₂ ppm)
								case 3:// PM 2.5 경보 상태 1/2=정상/경보(PM 2.5 ㎍/㎥)
									mDouble *= 10;
									break;
							}
							break;
						// These explicit cases behave the same as an unlisted type: the parsed
						// value is passed unscaled to the conversion below.
						case PelteLin.Const.eUnitType.RELAY:
							break;
						case PelteLin.Const.eUnitType.RELAY_CONTROL:
						case PelteLin.Const.eUnitType.RM_30L:
						case PelteLin.Const.eUnitType.MC_220:
							break;
						case PelteLin.Const.eUnitType.RM_5C2:
							break;
						/** 2021.07.13 : DI 디지털입력-D04, W06 추가 */
						case PelteLin.Const.eUnitType.DI_W06:
						case PelteLin.Const.eUnitType.DI_D04:
							break;

					}
					// Conversion to int happens once, after scaling. Any fraction left over, as
					// when "25.345" for a ×100 type gives about 2534.5, is handled by ToInt.
					mRefValue = PelteLin.ExternalMethod.ToInt(mDouble);
				}
			}
			catch (Exception e) {
				// If this is reached before the conversion, 0 is returned even though the ref_info
				// fields may already have been written.
				FuncLog.LogWrite(e);
			}
			return mRefValue;
		}
	}
}

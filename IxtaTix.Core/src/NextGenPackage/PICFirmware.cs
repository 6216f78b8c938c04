namespace IxtaTix.Core.NextGenPackage;

/// <summary>
/// Member order matches PICFirmwareType (0 to 5), so casting between the two keeps the same
/// firmware.
/// </summary>
public enum PICFirmware
{
  None,
  pic24_ext_io_50,
  pic24_ext_io_jdab_master_54,
  pic24_ext_io_pv780bp_64,
  pic24_ext_io_tee_tohs_71,
  pic24_ext_io_jensen_test_99,
  // Names the object model uses for the same firmware images; the last has no PICFirmwareType.
  PICMainPCBAWithJanusPowerBoardFirmware = pic24_ext_io_50,
  PICMainPCBAWithPV780BPPowerBoardFirmware = pic24_ext_io_jdab_master_54,
  PICPV780BPMasterFirmware = pic24_ext_io_pv780bp_64,
  TEE6TOHSSpeedSensorFirmware = pic24_ext_io_tee_tohs_71,
  GartedorRelayTestFirmware = pic24_ext_io_jensen_test_99,
  PICMainPCBAWithOriginalPowerBoardFirmware = 6,
}

/*
 * Holds one KeyCommand enum for each radio model, each nested in a static class named for the
 * model. That lets the same member name exist in several enums with different values: VolumeUp is
 * 0 for MBQuartRadio and ClarionCMD6, 11 for FusionAV700, 27 for Jensen2212 and 3 for SonyH910.
 * None of the members has an explicit value, so inserting, removing or reordering a member shifts
 * the number of every member after it.
 */
namespace IxtaTix.ObjectModel.Applications
{
	// Key commands of the supported radios. RadioApplication.GetActionList stores each member's value as
	// the command code; members are numbered from zero in the order that list offers them.
	public static class MBQuartRadio
	{
		public enum KeyCommand
		{
			/// <summary>
			/// Values run from VolumeUp = 0 to Band = 7.
			/// </summary>
			VolumeUp, VolumeDown, PowerOn, TuneUp, TuneDown, Mode, Mute, Band,
		}
	}

	public static class ClarionCMD6
	{
		public enum KeyCommand
		{
			/// <summary>
			/// Band is 8, and the last member, DownArrow, is 15.
			/// </summary>
			VolumeUp, VolumeDown, PowerOn, PowerOff, TuneUp, TuneDown, Mode, Mute, Band, Display, PlayPause,
			Source, PresetScan, Enter, UpArrow, DownArrow,
		}
	}

	public static class FusionAV600
	{
		public enum KeyCommand
		{
			/// <summary>
			/// KeyInvalid is a normal member with value 5, so the commands after it start at
			/// ClickWheelForward = 6.
			/// </summary>
			PowerOn, PowerOff, Mute, PlayPause, Source, KeyInvalid, ClickWheelForward, ClickWheelBack, Click,
			Back, ScanBack, Forward, ScanForward, ScanStop, Menu, PowerAllOn, PowerAllOff,
		}
	}

	public static class FusionAV700
	{
		public enum KeyCommand
		{
			/// <summary>
			/// Values start at SetSource = 0, and PowerOn is 27.
			/// </summary>
			SetSource, ScanForward, StepForward, ScanBackward, StepBackward, GotoFrequency, ScanStop,
			SeekForward, SeekBackward, SeekStop, Mute, VolumeUp, VolumeDown, PlayPause, BalanceLeft,
			BalanceRight, SetLowPassFilter, SubLevelUp, SubLevelDown, BassUp, BassDown, MiddleUp, MiddleDown,
			TrebleUp, TrebleDown, VolumeLimitUp, VolumeLimitDown, PowerOn, PowerOff, SetZoneName,
			StartTunerAlign, PlayStop, Eject, GotoChannel, MarineSquelchUp, MarineSquelchDown, ToggleScanMode,
			Preset, GoToPreset, ClearPreset, ClearAllPresets, ListBack, ListPrev, ListNext, ListSelect,
			ListPageUp, ListPageDown, ListClose, ListExit, ListGoToIndex,
		}
	}

	public static class Jensen2212
	{
		public enum KeyCommand
		{
			/// <summary>
			/// PowerOn is 0 and AuxOut is 8. On the next line the mode members run from
			/// PreviousMode = 9.
			/// </summary>
			PowerOn, PowerOff, TogglePower, AccessoryOn, AccessoryOff, NightDimOn, NightDimOff, AuxIn, AuxOut,
			PreviousMode, NextMode, AmFmMode, WeatherBandMode, DvdMode, CdAudioMode, iPodMode, SiriusMode,
			AuxMode, Mp3Mode, CdDataMode, BTMode, FrontAuxMode, RearAux1Mode, RearAux2Mode, Usb1Mode, Usb2Mode,
			ModeOff, VolumeUp, VolumeDown, VolumeUpRapid, VolumeDownRapid, VolumeHold, Mute, ToggleLoudness,
			NextEqualizer, PaOn, PaOff, PaToggle, CdDoorOpen, CdDoorClose, BtAnswerRejectACallToggle,
			BtAnswerACall, BtRejectACall, BassIncrease, BassDecrease, TrebleIncrease, TrebleDecrease,
			BalanceRight, BalanceLeft, FadeFront, FadeRear, MiddleRangeIncrease, MiddleRangeDecrease,
			SubwooferIncrease, SubwooferDecrease, CdDoorToggle, PreviousBand, NextBand, StepForward,
			StepBackward, TuneUpRapid, TuneDownRapid, SeekForward, SeekBackward, SeekStop, PresetPrevious,
			PresetNext, PresetScan, PresetAutoStore, CatUp, CatDown, LockoutTuning, ToggleDisplay, Favorite,
			PreviousPty, NextPty, FavoriteSong, FavoriteArtist, DirectTune, TapInfo, PlayNormal, PlayRepeat,
			PlayRandom, Intro, EnterAudioMenu, EnterSystemMenu, ListSelect, EnterCatMenu, ListBack, ListEnter,
			ListPrev, ListNext, ListExit, BtConnectDisconnectToggle, BtConnect, BtDisconnect, BtPairToggle,
			SetUsbName, SetAuxName, SetZoneName, SetLineOutName, SetMacroName, SetAudioProfileName,
			SetZoneControlFields, ZoneOn, ZoneOff, SubwooferUpRapid, SubwooferDownRapid, SubwooferHold,
			SubwooferOn, SubwooferOff, ActivateProfile, StoreProfile, ActivateMacro, StoreMacro, CustomCode,
		}
	}

	public static class SonyH910
	{
		public enum KeyCommand
		{
			/// <summary>
			/// Mute is 5 and the last member, NextEqualizer, is 10.
			/// </summary>
			Source, PowerOff, Mode, VolumeUp, VolumeDown, Mute, StepForward, StepBackward, AlbmNext, AlbmPrev,
			NextEqualizer,
		}
	}
}

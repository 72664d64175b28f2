/*
 * Mirrors DirectInput constants as C# enums so that device capabilities, object flags, effect
 * parameters and error codes can be compared with values returned by native calls. Several enums
 * hold bit flags to be tested with bitwise AND. XboxDevice numbers four controller slots.
 */
using UnityEngine;

namespace VehiclePhysics
{
	public enum DIDEVICEOBJECTINFO_FLAGS
	{
		/// <summary>
		/// The aspect values are not independent bits: ACCEL 0x300 equals POSITION|VELOCITY.
		/// Isolate them with DIDOI_ASPECTMASK and compare for equality; for example, (flags &amp;
		/// 0xF00) == 0x300 selects acceleration.
		/// </summary>
		DIDOI_ASPECTPOSITION			= 0x00000100,   // Absolute axis coordinates
		DIDOI_ASPECTVELOCITY			= 0x00000200,   // Relative axis coordinates
		DIDOI_ASPECTACCEL				= 0x00000300,   // Acceleration axis coordinates
		DIDOI_ASPECTFORCE				= 0x00000400,   // Force axis coordinates
		DIDOI_ASPECTMASK				= 0x00000F00,

		DIDOI_FFACTUATOR				= 0x00000001,
		DIDOI_FFEFFECTTRIGGER			= 0x00000002,
		DIDOI_POLLED					= 0x00008000,
		DIDOI_GUIDISUSAGE				= 0x00010000    // the wUsagePage and wUsage members contain the force feedback approved
														// user interface representation for this control.
	}

	public enum DIDEVICEOBJECTINFO_TYPE
	{
		DIDFT_RELAXIS					= 0x00000001,
		DIDFT_ABSAXIS					= 0x00000002,
		DIDFT_PSHBUTTON					= 0x00000004,
		DIDFT_TGLBUTTON					= 0x00000008,
		DIDFT_POV						= 0x00000010,
		DIDFT_COLLECTION				= 0x00000040,
		DIDFT_NODATA					= 0x00000080,

		DIDFT_FFACTUATOR				= 0x01000000,
		DIDFT_FFEFFECTTRIGGER			= 0x02000000,
		DIDFT_VENDORDEFINED				= 0x04000000,
		DIDFT_ALIAS						= 0x08000000,
		DIDFT_OUTPUT					= 0x10000000
	}

	public enum DIDEVTYPES
	{
		/// <summary>
		/// Device types are sequential codes from 0x11 to 0x1C, compared by equality rather than
		/// masked.
		/// </summary>
		DI8DEVTYPE_DEVICE				= 0x11,
		DI8DEVTYPE_MOUSE				= 0x12,
		DI8DEVTYPE_KEYBOARD				= 0x13,
		DI8DEVTYPE_JOYSTICK				= 0x14,
		DI8DEVTYPE_GAMEPAD				= 0x15,
		DI8DEVTYPE_DRIVING				= 0x16,
		DI8DEVTYPE_FLIGHT				= 0x17,
		DI8DEVTYPE_1STPERSON			= 0x18,
		DI8DEVTYPE_DEVICECTRL			= 0x19,
		DI8DEVTYPE_SCREENPOINTER		= 0x1A,
		DI8DEVTYPE_REMOTE				= 0x1B,
		DI8DEVTYPE_SUPPLEMENTAL			= 0x1C
	}

	public enum DIDEVCAPS_FLAGS
	{
		DIDC_ATTACHED					= 0x00000001,
		DIDC_POLLEDDEVICE				= 0x00000002,
		DIDC_EMULATED					= 0x00000004,
		DIDC_POLLEDDATAFORMAT			= 0x00000008,
		DIDC_FORCEFEEDBACK				= 0x00000100,
		DIDC_FFATTACK					= 0x00000200,
		DIDC_FFFADE						= 0x00000400,
		DIDC_SATURATION					= 0x00000800,
		DIDC_POSNEGCOEFFICIENTS			= 0x00001000,
		DIDC_POSNEGSATURATION			= 0x00002000,
		DIDC_DEADBAND					= 0x00004000,
		DIDC_STARTDELAY					= 0x00008000,
		DIDC_ALIAS						= 0x00010000,
		DIDC_PHANTOM					= 0x00020000,
		DIDC_HIDDEN						= 0x00040000,
	}

	public enum DIEFFECT_PARAMS
	{
		DIEP_DURATION					= 0x00000001,
		DIEP_SAMPLEPERIOD				= 0x00000002,
		DIEP_GAIN						= 0x00000004,
		DIEP_TRIGGERBUTTON				= 0x00000008,
		DIEP_TRIGGERREPEATINTERVAL		= 0x00000010,
		DIEP_AXES						= 0x00000020,
		DIEP_DIRECTION					= 0x00000040,
		DIEP_ENVELOPE					= 0x00000080,
		DIEP_TYPESPECIFICPARAMS			= 0x00000100,
		DIEP_STARTDELAY					= 0x00000200,
		/// <summary>
		/// DX5 covers the nine bits up to TYPESPECIFICPARAMS (0x1FF); DIEP_ALLPARAMS adds
		/// STARTDELAY, giving 0x3FF.
		/// </summary>
		DIEP_ALLPARAMS_DX5				= 0x000001FF,
		DIEP_ALLPARAMS					= 0x000003FF
	}

	public enum DIEFFECTINFO_TYPE
	{
		/// <summary>
		/// The low byte holds an effect type compared by value: 1 to 5 here, or 0xFF for
		/// DIEFT_HARDWARE. Members from 0x200 up are single capability bits, so read the type as
		/// flags &amp; 0xFF before comparing.
		/// </summary>
		DIEFT_ALL						= 0x00000000,
		DIEFT_CONSTANTFORCE				= 0x00000001,
		DIEFT_RAMPFORCE					= 0x00000002,
		DIEFT_PERIODIC					= 0x00000003,
		DIEFT_CONDITION					= 0x00000004,
		DIEFT_CUSTOMFORCE				= 0x00000005,
		DIEFT_HARDWARE					= 0x000000FF,
		DIEFT_FFATTACK					= 0x00000200,
		DIEFT_FFFADE					= 0x00000400,
		DIEFT_SATURATION				= 0x00000800,
		DIEFT_POSNEGCOEFFICIENTS		= 0x00001000,
		DIEFT_POSNEGSATURATION			= 0x00002000,
		DIEFT_DEADBAND					= 0x00004000,
		DIEFT_STARTDELAY				= 0x00008000
	}

	public enum DIRESULT
	{
		/// <summary>
		/// HRESULT failure codes have the top bit set, so the unchecked cast stores them as
		/// negative ints. For example, 0x80004005 becomes -2147467259, the same as a native call
		/// returns it as a signed int.
		/// </summary>
		DIERR_GENERIC					= unchecked((int)0x80004005L),
		DIERR_INPUTLOST					= unchecked((int)0x8007001EL),
		DIERR_NOTDOWNLOADED				= unchecked((int)0x80040203L),
		DIERR_NOTEXCLUSIVEACQUIRED		= unchecked((int)0x80040205L),
		DIERR_INVALIDHANDLE				= unchecked((int)0x80070006L),
		DIERR_NOTINITIALIZED			= unchecked((int)0x80070015L)
	}

	public enum XboxDevice
	{
		/// <summary>
		/// Values run from 0 to 3 in declared order, one per controller slot.
		/// </summary>
		XboxController1,
		XboxController2,
		XboxController3,
		XboxController4,
	}
}

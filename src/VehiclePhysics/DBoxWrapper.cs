/*
 * Declares the data layouts and P/Invoke entry points for a native library named DBoxWrapper, plus
 * plain value types used by vehicle physics. DBoxWrapper's static methods forward directly to
 * native exports. RACECONFIG and RACETELEMETRY are passed by reference, so their field order and
 * types form the binary contract with the native side. Channel and SettingsData hold only integer
 * constants. XINPUT_STATE and XINPUT_GAMEPAD mirror the Windows XInput controller state
 * structures.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace VehiclePhysics
{
	// Types
	public struct XINPUT_STATE
	{
		/// <summary>
		/// C# structs use sequential layout by default, so this field order must match the native
		/// XInput layout. Reordering or retyping a field would shift every later field.
		/// </summary>
		public uint dwPacketNumber;
		public XINPUT_GAMEPAD xState;
	}

	public struct XINPUT_GAMEPAD
	{
		public ushort wButtons;
		/// <summary>
		/// The stick axes are signed 16-bit values ranging from -32768 to 32767; the triggers below
		/// are bytes ranging from 0 to 255.
		/// </summary>
		public short sThumbLX;
		public short sThumbLY;
		public short sThumbRX;
		public short sThumbRY;
		public byte bLeftTrigger;
		public byte bRightTrigger;
	}

	// Struct containing ground material information
	public struct GroundMaterialHit
	{
		// Material of the ground surface
		public PhysicsMaterial physicsMaterial;

		// Collider hit
		public Collider collider;

		// Position of the hit
		public Vector3 hitPoint;
	}

	/// <summary>
	/// Used only to hold integer channel ids, read as Channel.Input and so on, never as an
	/// instance.
	/// </summary>
	public struct Channel
	{
		public const int Input = 0;
		public const int Vehicle = 1;
		public const int Settings = 2;
		public const int Custom = 3;
	}

	public struct SettingsData
	{
		public const int DifferentialLock = 0;
		public const int FrontDifferentialLock = 1;
		public const int RearDifferentialLock = 2;
		public const int DrivelineLock = 3;
		public const int AbsOverride = 4;
		public const int EscOverride = 5;
		public const int TcsOverride = 6;
		public const int AsrOverride = 7;
		public const int SteeringAidsOverride = 8;
		public const int AutoShiftOverride = 9;
		public const int MinGearOverride = 10;
		public const int MaxGearOverride = 11;
		/// <summary>
		/// Equals the count of the indexes above (0 through 11), so it works as an array length or
		/// an exclusive loop bound.
		/// </summary>
		public const int Max = 12;
	}

	/// <summary>
	/// Passed by ref to SetConfig. Sequential layout keeps the fields in declared order, so this
	/// order and each field's type must match the native struct exactly.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct RACECONFIG
	{
		public int EngineMaxRpm;
		public int EngineRedRpm;
		public int EngineIdleRpm;
		public float EngineMaxPower;
		public float EngineMaxTorque;
		public float SuspensionMaxTravel_FrontLeft;
		public float SuspensionMaxTravel_FrontRight;
		public float SuspensionMaxTravel_BackLeft;
		public float SuspensionMaxTravel_BackRight;
		public float ActorPosition_X;
		public float ActorPosition_Y;
		public float ActorPosition_Z;
		/// <summary>
		/// This field-level LPStr overrides the struct's Unicode CharSet, so the name is marshalled
		/// as a null-terminated ANSI string.
		/// </summary>
		[MarshalAs(UnmanagedType.LPStr)]
		public string VehicleTypeName;
	};

	/// <summary>
	/// Filled by the caller and handed to SendTelemetry by ref. Every field is a blittable int or
	/// float in declared order, and the native struct must match it field for field.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct RACETELEMETRY
	{
		public int EngineRpm;
		public float EnginePower;
		public float EngineTorque;
		public int TransmissionGear;
		public int TransmissionRpm;
		public float TireNormalizedLoad_FrontLeft;
		public float TireNormalizedLoad_FrontRight;
		public float TireNormalizedLoad_BackLeft;
		public float TireNormalizedLoad_BackRight;
		public float TireSlipRatio_FrontLeft;
		public float TireSlipRatio_FrontRight;
		public float TireSlipRatio_BackLeft;
		public float TireSlipRatio_BackRight;
		public float TireSlipAngleRadians_FrontLeft;
		public float TireSlipAngleRadians_FrontRight;
		public float TireSlipAngleRadians_BackLeft;
		public float TireSlipAngleRadians_BackRight;
		public float TireSlipVelocity_FrontLeft;
		public float TireSlipVelocity_FrontRight;
		public float TireSlipVelocity_BackLeft;
		public float TireSlipVelocity_BackRight;
		public float SuspensionTravel_FrontLeft;
		public float SuspensionTravel_FrontRight;
		public float SuspensionTravel_BackLeft;
		public float SuspensionTravel_BackRight;
		public float Acceleration_X;
		public float Acceleration_Y;
		public float Acceleration_Z;
		public float Velocity_X;
		public float Velocity_Y;
		public float Velocity_Z;
		public float AngularAcceleration_X;
		public float AngularAcceleration_Y;
		public float AngularAcceleration_Z;
		public float AngularVelocity_X;
		public float AngularVelocity_Y;
		public float AngularVelocity_Z;
		public float YawRadians;
		public float PitchRadians;
		public float RollRadians;
	};

	public static class DBoxWrapper
	{
		/// <summary>
		/// The runtime resolves this name when the first import is called; every import below binds
		/// to this one native module with the StdCall convention.
		/// </summary>
		const string DllName = "DBoxWrapper";

		/// <summary>
		/// A bool return is marshalled by default as a 4-byte Win32 BOOL and converted to a managed
		/// bool.
		/// </summary>
		[DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
		public static extern bool Initialize([MarshalAs(UnmanagedType.LPStr)] string appKey);

		[DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
		public static extern void Terminate();

		[DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
		public static extern bool Open();

		[DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
		public static extern void Close();

		[DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
		public static extern void SetConfig(ref RACECONFIG config);

		[DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
		public static extern void Start();

		[DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
		public static extern void Stop();

		[DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
		public static extern void SendTelemetry(ref RACETELEMETRY telemetry);

		[DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
		public static extern void EngineStart();

		[DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
		public static extern void EngineStop();

		[DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
		public static extern void Bang(float intensity, float directionRadians);

		[DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
		public static extern int GetLastResult();

		/// <summary>
		/// Returns a raw pointer, not a managed string; callers must convert it themselves, for
		/// example with Marshal.PtrToStringAnsi.
		/// </summary>
		[DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
		public static extern IntPtr GetLog();

		[DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
		public static extern void ClearLog();
	}
}

/*
 * Streams vehicle motion and telemetry over UDP each physics step, in one of two binary layouts.
 * OnEnableVehicle opens the socket and finds the engine, FixedUpdateVehicle picks a sender each
 * step, and OnDisableVehicle closes the socket. The short layout carries only g-forces and angular
 * velocities, while the generic layout adds gear, speed, rpm, attitude, pedals and position. Test
 * mode replaces live data with inspector values in the short layout. Each sender refills a struct
 * that is kept as a field and reused, then serializes it into one datagram.
 */
using System;
using UnityEngine;
using IxberelCommonTools;

namespace VehiclePhysics
{

public class VPCxcOutput : VehicleBehaviour
{
	/// <summary>
	/// Chooses the packet layout FixedUpdateVehicle sends while test mode is off.
	/// </summary>
	public enum Format
	{
		Short,
		Generic
	}

	public struct GenericData
	{
		public UInt32	version;					//  0

		public UInt32   packetId;					//  4

		public UInt32   isFlightAlgorithm;			//  8
		public UInt32   isTelemetryActive;			//  c

		public UInt32	gear;						//  00, 10
		public Single	speed;						//  04, 14
		public Single	rpm;						//  08, 18
		public Single	rpmMax;						//  0c, 1c
		public Single	rpmOptimum;					//  10, 20

		public Single	lateralG;					//  14, 24
		public Single	longitudinalG;				//  18, 28
		public Single	verticalG;					//  1c, 2c

		public Single	pitchVelocity;				//  20, 30
		public Single	rollVelocity;				//  24, 34
		public Single	yawVelocity;				//  28, 38

		public Single	pitch;						//  2c, 3c
		public Single	roll;						//  30, 40
		public Single	yaw;						//  34, 44

		public UInt32	racePosition;				//  38, 48
		public UInt32	lapCount;					//  3c, 4c
		public Single	lapRemain;					//  40, 50

		public Single	currentLapTime;				//  44, 54
		public Single	lastLapTime;				//  48, 58
		public Single	bestLapTime;				//  4c, 5c
		public Single	gapTime;					//  50, 60
		public Single	altitudeRadar;				//  54, 64

		public Single	trueSpeed;					//  58, 68
		public Single	mach;						//  5c, 6c

		public UInt32	isPitSpeedLimiter;			//  60, 70
		public UInt32	isNeedChangeGear;			//  64, 74
		public UInt32	isMotorBlow;				//  68, 78
		public UInt32	isBlueFlag;					//  6c, 7c
		public UInt32	isYellowFlag;				//  70, 80
		public UInt32	isDisqualy;					//  74, 84
		public UInt32	isNeedRepair;				//  78, 88
		public UInt32	isBlackFlag;				//  7c, 8c
		public UInt32	isSanction;					//  80, 90

		public UInt32	isKERS;						//  84, 94
		public UInt32	isDRS;						//  88, 98
		public UInt32	isAntiLock;					//  8c, 9c
		
		public Single	fuelLevel;					//  90, a0
		public Single	fuelPressure;				//  94, a4
		public Single	fuelCapacity;				//  98, a8
		public Single	fuelTemp;					//  9c, ac
		public Single	lapsWithFuel;				//  a0, b0

		public Single	waterTemp;					//  a4, b4
		public Single	waterLevel;					//  a8, b8

		public Single	oilTemp;					//  ac, bc
		public Single	oilPressure;				//  b0, c0
		public Single	oilLevel;					//  b4, c4

		public Single	steeringAngle;				//  b8, c8
		public Single	brakePosition;				//  bc, cc
		public Single	clutchPosition;				//  c0, d0
		public Single	throttlePosition;			//  c4, d4

		public Single	posX;						//  c8, d8
		public Single	posY;						//  cc, dc
		public Single	posZ;						//  d0, e0
	}

	/// <summary>
	/// Six floats, so 24 bytes. Its field order differs from GenericData, with longitudinal first
	/// and yaw before pitch.
	/// </summary>
	private struct ShortData						// !! 4 bytes aligned
	{
		public Single	longitudinalG;
		public Single	lateralG;
		public Single	verticalG;
		
		public Single	yawVelocity;
		public Single	rollVelocity;
		public Single	pitchVelocity;
	}

	/// <summary>
	/// Ignored while testModeEnabled is set, since test mode always sends the short layout.
	/// </summary>
	public Format format = Format.Short;
	public bool sendAngularData;

	// Connection

	public string host = "127.0.0.1";
	/// <summary>
	/// This is the destination port. The local socket binds port + 20 instead, so 4921 sends from
	/// 4941.
	/// </summary>
	public int port = defaultPort;
	public const int defaultPort = 4921;

	// Motion

	[Space(5)]
	public bool motionEnabled = true;

	// Test mode

	[Header("Test mode")]

	public bool testModeEnabled;
	/// <summary>
	/// Sent as given in test mode: the g-forces in g and the angular velocities in the units of the
	/// live data.
	/// </summary>
	[Range(-2, 2)] public float longitudinalG;
	[Range(-2, 2)] public float lateralG;
	[Range(-2, 2)] public float verticalG;
	[Range(-0.5f, 0.5f)] public float yawVelocity;
	[Range(-0.5f, 0.5f)] public float rollVelocity;
	[Range(-0.5f, 0.5f)] public float pitchVelocity;


	UdpConnection m_udp = new UdpConnection();					// Socket connection

	ShortData m_shortData;
	GenericData m_genericData;
	/// <summary>
	/// Increments on every generic packet, starting at zero.
	/// </summary>
	UInt32 m_packetId;

	Engine m_engine;											// For RPM


	public override void OnEnableVehicle()
	{
		try
		{
			m_udp.StartConnection(port + 20);					// Use a different port for the sender
			m_udp.SetDestination(host, port);
		}
		catch (Exception e)
		{
			// The engine lookup below still runs after this failure.
			DebugLogWarning("Connection error: " + e.Message + ". Component disabled.");
			enabled = false;
		}
		
		m_engine = vehicle.GetInternalObject(typeof(Engine)) as Engine;
	}

	public override void OnDisableVehicle()
	{
		m_udp.StopConnection();
	}


	/// <summary>
	/// Test mode takes priority over format, so the generic layout is never sent while it is on.
	/// </summary>
	public override void FixedUpdateVehicle()
	{
		if (testModeEnabled)
		{
			SendTestData();
		}
		else
		{
			switch (format)
			{
			case Format.Short:
				SendShortData();
				break;
			case Format.Generic:
				SendGenericData();
				break;
			}
		}
	}


	void SendShortData()
	{
		// Returns before sending anything, unlike the generic sender, which still sends and
		// reports the flag as 0.
		if (!motionEnabled)
			return;

		Vector3 acceleration = vehicle.localAcceleration;

		// Dividing by 9.807 turns m/s² into g. The z axis is negated, so forward acceleration of
		// 9.807 m/s² gives -1.
		m_shortData.longitudinalG = -acceleration.z / 9.807f;
		m_shortData.lateralG = acceleration.x / 9.807f;
		m_shortData.verticalG = acceleration.y / 9.807f;

		if (sendAngularData)
		{
			Vector3 angularVelocity = vehicle.cachedRigidbody.angularVelocity;

			// Unity's y, z and x spins map to yaw, roll and pitch.
			m_shortData.yawVelocity = angularVelocity.y;
			m_shortData.rollVelocity = angularVelocity.z;
			m_shortData.pitchVelocity = angularVelocity.x;
		}
		else
		{
			m_shortData.yawVelocity = 0;
			m_shortData.rollVelocity = 0;
			m_shortData.pitchVelocity = 0;
		}

		m_udp.SendMessageBinary (ObjectUtility.GetBytesFromStruct(m_shortData));
	}


	void SendGenericData()
	{
		m_genericData.version = 1;
		m_genericData.packetId = m_packetId++;
		m_genericData.isFlightAlgorithm = 0;
		// The generic layout is sent even with motion off, and this flag carries that state
		// instead.
		m_genericData.isTelemetryActive = (UInt32) (motionEnabled ? 1 : 0);
		
		// The vehicle channel is an int array. Index 12 goes out as gear, and indices 0 and 1 are
		// divided by 1000, so 25000 becomes 25.0.
		int[] vehicleData = vehicle.data.Get (Channel.Vehicle);
		m_genericData.gear = (UInt32) vehicleData[12];
		m_genericData.speed = vehicleData[0] / 1000.0f;
		m_genericData.rpm = vehicleData[1] / 1000.0f;
		
		if (m_engine != null)
		{
			Engine.Settings engineSettings = m_engine.settings;

			// With the limiter on, the lower of the two limits is used. For example, a limiter at
			// 7000 and maxRpm at 7500 give 7000.
			if (engineSettings.rpmLimiter)
			{
				m_genericData.rpmMax = Mathf.Min (engineSettings.rpmLimiterMax, engineSettings.maxRpm);
			}
			else
			{
				m_genericData.rpmMax = engineSettings.maxRpm;
			}
		}
		else
		{
			// Without an engine, rpmMax is sent as 0.
			m_genericData.rpmMax = 0;
		}
		
		Vector3 acceleration = vehicle.localAcceleration;
		
		m_genericData.lateralG = acceleration.x / 9.807f;
		m_genericData.longitudinalG = -acceleration.z / 9.807f;
		m_genericData.verticalG = acceleration.y / 9.807f;
		
		if (sendAngularData)
		{
			Vector3 angularVelocity = vehicle.cachedRigidbody.angularVelocity;
			m_genericData.pitchVelocity = angularVelocity.x;
			m_genericData.rollVelocity = angularVelocity.z;
			m_genericData.yawVelocity = angularVelocity.y;

			// Unity returns Euler angles from 0 to 360. Pitch and roll pass through ClampAngle,
			// while yaw is sent unchanged.
			Vector3 eulerAngles = vehicle.cachedTransform.eulerAngles;
			m_genericData.pitch = MathUtility.ClampAngle (eulerAngles.x);
			m_genericData.roll = MathUtility.ClampAngle (eulerAngles.z);
			m_genericData.yaw = eulerAngles.y;
		}
		else
		{
			m_genericData.pitchVelocity = 0;
			m_genericData.rollVelocity = 0;
			m_genericData.yawVelocity = 0;
			m_genericData.pitch = 0;
			m_genericData.roll = 0;
			m_genericData.yaw = 0;
		}

		// Pedal inputs come as integers scaled by 10000, so 5000 becomes 0.5.
		int[] input = vehicle.data.Get (Channel.Input);
		// Clamp01 keeps each pedal within 0 to 1, even if a scaled input falls outside that range.
		m_genericData.brakePosition = Mathf.Clamp01 (input[2] / 10000.0f);
		m_genericData.clutchPosition = Mathf.Clamp01 (input[4] / 10000.0f);
		m_genericData.throttlePosition = Mathf.Clamp01 (input[1] / 10000.0f);

		Vector3 position = vehicle.cachedTransform.position;
		m_genericData.posX = position.x;
		m_genericData.posY = position.y;
		m_genericData.posZ = position.z;
		
		m_udp.SendMessageBinary (ObjectUtility.GetBytesFromStruct(m_genericData));
	}


	/// <summary>
	/// Reuses m_shortData, so live and test values go out in the same 24-byte layout.
	/// </summary>
	void SendTestData()
	{
		if (!motionEnabled)
			return;

		m_shortData.longitudinalG = longitudinalG;
		m_shortData.lateralG = lateralG;
		m_shortData.verticalG = verticalG;
		
		m_shortData.yawVelocity = yawVelocity;
		m_shortData.rollVelocity = rollVelocity;
		m_shortData.pitchVelocity = pitchVelocity;

		m_udp.SendMessageBinary (ObjectUtility.GetBytesFromStruct(m_shortData));
	}
}

}	// Namespace

/*
 * Numeric codes for EverLaps message types and timing-point roles. Both enums are int-backed with
 * explicit values, so reordering members leaves their numbers unchanged.
 */
namespace VehiclePhysics.Timing.EverLaps
{
	public enum MsgType : int
	{
		Connect					= 0x00,
		Passing					= 0x01,
		Disconnect				= 0x02,
		DecoderTimeRequest		= 0x03,
		DecoderTime				= 0x04,
		InvalidateLap			= 0x05,
	}

	public enum Role : int
	{
		SF						= 0x00,
		Sector					= 0x01,
		PitIn					= 0x02,
		PitOut					= 0x03,
		Trap					= 0x04
	}
}

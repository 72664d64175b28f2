/*
 * Stores vehicle data as four fixed-size integer arrays, one per channel; Get(channel) returns the
 * live array, so writes through it change the bus.
 */
namespace VehiclePhysics
    {

public class DataBus
{
	private int[][] m_data;

	public int[][] bus
	{
		get { return m_data; }
	}

	public DataBus()
	{
		m_data = new int[4][];

		m_data[Channel.Input] = new int[10];
		m_data[Channel.Vehicle] = new int[26];
		m_data[Channel.Settings] = new int[SettingsData.Max];
		m_data[Channel.Custom] = new int[100];
	}


	public int Get(int idChannel, int idValue)
	{
		return m_data[idChannel][idValue];
	}

	public void Set(int idChannel, int idValue, int value)
	{
		m_data[idChannel][idValue] = value;
	}


	public int[] Get(int idChannel)
	{
		return m_data[idChannel];
	}
}
}

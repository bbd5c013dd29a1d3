/*
 * Parses the remote "CityStatsDB" string into per-city length and speed pairs, with ';' between
 * cities and ',' between a city's two fields. The results are exposed by index, by count and by
 * enumeration.
 */
using System;
using System.Collections;

public class RemoteCityStatsDB : IEnumerable  
{
	public class CityStats
	{
		public int Length;
		public int Speed;
	}
	
	private CityStats[] cityStats; 
	public RemoteCityStatsDB() 
	{
		string cs = Singleton<GoogleTagManagerPlugin>.Instance.GetString ("CityStatsDB", false);
		if (cs.Length > 0) 
		{
			string[] tokens = cs.Split(new char[]{';'});
			// A city with fewer than two fields keeps a null slot at its position.
			this.cityStats = new CityStats[tokens.Length];
			
			int i = 0;
			foreach (string s in tokens) 
			{
				string[] stats = s.Split(',');
				
				if (stats.Length >= (int)CityProps.NUM_OF_CITY_PROPS)
				{
					this.cityStats[i] = new RemoteCityStatsDB.CityStats();
					this.cityStats[i].Length = Int32.Parse(stats[(int)CityProps.LENGTH]);
					this.cityStats[i].Speed = Int32.Parse(stats[(int)CityProps.SPEED]);
				}
				else
				{
					NorleNo.LogError ("City Stats DB parse error in city "+ i);
				}
				
				i++;
			}
		}
		else 
		{
			NorleNo.LogError ("City Stats DB parse error, remote string empty");
		}
	}
	
	public int Length
	{
	// Counts every slot, including ones left null, so it equals the number of ';'-separated
	// tokens.
	get{ return this.cityStats.Length;}
	}
	
	public CityStats GetStats(int cityId)
	{
        if (cityId < this.cityStats.Length)
        {
            return this.cityStats[cityId];
        }
        NorleNo.LogWarning("Cannot find city in remote cities db");
        return null;
	}
	
    public IEnumerator GetEnumerator()
    {
        // Yields the array's elements in order as untyped objects, null slots included.
        return this.cityStats.GetEnumerator();
    }
	
	private enum CityProps : int
	{
		LENGTH,
		SPEED,
		NUM_OF_CITY_PROPS
	}
}

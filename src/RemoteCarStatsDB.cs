/*
 * Parses the remote "CarStatsDB" string into an array of per-car stats indexed by each car's
 * position in that string, and serves lookups by that index. Cars are separated by ';' and each
 * car's fields by ',', in the order of CarProps.
 */
using System;
using System.Globalization;

public class RemoteCarStatsDB
{
    public class CarStats
    {
        public float CashMultiplier;
        public int Price;
        public int FreeGiftValue;
        public int GiftMinValue;
        public int GiftMaxValue;
        public int ScoreRequired;
    }

    /// <summary>
    /// Protected so that RemoteCarStatsDBv2 can replace the contents after this constructor has
    /// run.
    /// </summary>
    protected CarStats[] carStats; 
	public RemoteCarStatsDB() 
    {
		string cs = Singleton<GoogleTagManagerPlugin>.Instance.GetString("CarStatsDB", false);
		if (cs.Length > 0) 
        {
			string[] tokens = cs.Split(new char[]{';'});
			// Slots line up with token positions. A car with too few fields keeps a null slot, so
			// later ids still map to their own positions.
			this.carStats = new CarStats[tokens.Length];
			
			var i = 0;
			foreach (string s in tokens) 
            {
                string[] stats = s.Split(new char[] { ',' });
				
				if (stats.Length >= (int)CarProps.NUM_OF_CAR_PROPS)
                {
					this.carStats[i] = new RemoteCarStatsDB.CarStats();
					// The multiplier is parsed with the invariant culture, so "1.5" works on any
					// device locale; a malformed number throws out of the constructor.
					this.carStats[i].CashMultiplier = float.Parse(stats[(int)CarProps.CASH_MULTIPLIER], CultureInfo.InvariantCulture);
					this.carStats[i].Price = int.Parse(stats[(int)RemoteCarStatsDB.CarProps.PRICE]);
					this.carStats[i].FreeGiftValue = int.Parse(stats[(int)RemoteCarStatsDB.CarProps.FREE_GIFT_VALUE]);
					this.carStats[i].GiftMinValue = int.Parse(stats[(int)RemoteCarStatsDB.CarProps.GIFT_MIN_VALUE]);
					this.carStats[i].GiftMaxValue = int.Parse(stats[(int)RemoteCarStatsDB.CarProps.GIFT_MAX_VALUE]);
					this.carStats[i].ScoreRequired = int.Parse(stats[(int)RemoteCarStatsDB.CarProps.SCORE_REQUIRED]);
				}
				else
                {
					NorleNo.LogError("Car Stats DB parse error in car " + i);
				}
				
				i++;
			}
		}
		else 
        {
			NorleNo.LogError("Car Stats DB parse error, remote string empty");
		}
	}

    public RemoteCarStatsDB.CarStats GetStats(int carId)
    {
        // An id at or past the array length returns null with a warning; a slot left empty during
        // parsing also returns null, but without a warning.
        if (carId < this.carStats.Length)
        {
            return this.carStats[carId];
        }
        NorleNo.LogWarning("Cannot find car in remote cars db");
        return null;
    }

    protected enum CarProps : int
    {
        CASH_MULTIPLIER,
        PRICE,
        FREE_GIFT_VALUE,
        GIFT_MIN_VALUE,
        GIFT_MAX_VALUE,
        SCORE_REQUIRED,
        /// <summary>
        /// The last member's value equals the field count, six, and serves as the minimum number of
        /// fields per car; any extra fields are ignored.
        /// </summary>
        NUM_OF_CAR_PROPS
    }
}

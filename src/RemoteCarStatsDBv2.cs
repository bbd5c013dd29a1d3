/*
 * Parses the newer "CarStatsDBv4" string and serves lookups by CarDefinitions.CarEnum. Each
 * ';'-separated entry is a car enum name, a '-', and then the same comma fields as the base
 * format. The base constructor runs first and fills carStats from the older key; this constructor
 * then replaces that array with only the entries whose name matches an enum member. carEnums is
 * kept parallel to carStats, so an enum's position in one list is its stats index in the other.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;


public class RemoteCarStatsDBv2 : RemoteCarStatsDB
{
    /// <summary>
    /// Stays null when the remote string is empty. In that case every GetStats(CarEnum) call
    /// returns null, while carStats still holds the base data.
    /// </summary>
    private List<CarDefinitions.CarEnum> carEnums;
    public RemoteCarStatsDBv2()
    {
        string cs = Singleton<GoogleTagManagerPlugin>.Instance.GetString("CarStatsDBv4", false);
        if (cs.Length > 0)
        {
            string[] tokens = cs.Split(new char[] { ';' });

            List<CarStats> temporaryStats = new List<CarStats>();
            carEnums = new List<CarDefinitions.CarEnum>();

            int i = 0;
            foreach (string s in tokens)
            {
                // An entry with no '-' leaves withKey with one element, so reading withKey[1]
                // throws and construction stops.
                string[] withKey = s.Split(new char[] { '-' });

                // Names are compared exactly after trimming, so a name written with different
                // letter case is rejected here, even though Enum.Parse below ignores case.
                if (IsCarAvailable(withKey[0].Trim()))
                {
                    string[] stats = withKey[1].Split(new char[] { ',' });
                    if (stats.Length >= (int)CarProps.NUM_OF_CAR_PROPS)
                    {
                        CarStats carStat = new CarStats();
                        carStat.CashMultiplier = float.Parse(stats[(int)CarProps.CASH_MULTIPLIER], CultureInfo.InvariantCulture);
                        carStat.Price = int.Parse(stats[(int)RemoteCarStatsDB.CarProps.PRICE]);
                        carStat.FreeGiftValue = int.Parse(stats[(int)RemoteCarStatsDB.CarProps.FREE_GIFT_VALUE]);
                        carStat.GiftMinValue = int.Parse(stats[(int)RemoteCarStatsDB.CarProps.GIFT_MIN_VALUE]);
                        carStat.GiftMaxValue = int.Parse(stats[(int)RemoteCarStatsDB.CarProps.GIFT_MAX_VALUE]);
                        carStat.ScoreRequired = int.Parse(stats[(int)RemoteCarStatsDB.CarProps.SCORE_REQUIRED]);

                        // Both lists grow together only after every field has parsed, which keeps
                        // their indexes aligned.
                        temporaryStats.Add(carStat);
                        carEnums.Add((CarDefinitions.CarEnum)Enum.Parse(typeof (CarDefinitions.CarEnum), withKey[0].Trim(), true));
                    }
                    else
                    {
                        NorleNo.LogError("Car Stats DB parse error in car " + i);
                    }

                    // Counts only available cars, so the index in the error message skips rejected
                    // names.
                    i++;
                }
                else
                {
                    NorleNo.LogError("Car is not available " + withKey[0]);
                }
            }

            carStats = temporaryStats.ToArray();
        }
        else
        {
            NorleNo.LogError("Car Stats DB parse error, remote string empty");
        }
    }

    private bool IsCarAvailable(string carEnum)
    {
        // Rebuilds the full member list on each call and compares member names through ToString.
        List<CarDefinitions.CarEnum> myCars = Enum.GetValues(typeof(CarDefinitions.CarEnum)).Cast<CarDefinitions.CarEnum>().ToList();
        foreach (var car in myCars)
        {
            if (car.ToString() == carEnum)
            {
                return true;
            }        
        }
        return false;
    }

    public CarStats GetStats(CarDefinitions.CarEnum carEnum)
    {
        if (carEnums != null && carEnums.Contains(carEnum))
        {
            // With duplicate names, IndexOf finds the first, so later duplicates cannot be reached
            // by enum. The inherited GetStats(int) still works, but on the filtered array, where
            // positions no longer match the remote string.
            return carStats[carEnums.IndexOf(carEnum)];
        }
        else
        {
            NorleNo.LogWarning("Cannot find car in remote cars db");
            return null;
        }
    }

}

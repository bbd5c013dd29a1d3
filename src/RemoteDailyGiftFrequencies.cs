/*
 * Reads "DailyGiftFrequencies" as ';'-separated decimal numbers, parsed with the invariant
 * culture, into a float array. Any non-numeric token throws out of the constructor.
 */
using System;
using System.Globalization;


public class RemoteDailyGiftFrequencies
{
    private float[] frequencies;

    public RemoteDailyGiftFrequencies()
    {
        string str = Singleton<GoogleTagManagerPlugin>.Instance.GetString("DailyGiftFrequencies", false);
        if (str.Length > 0)
        {
            string[] tokens = str.Split(new char[] { ';' });

            this.frequencies = new float[tokens.Length];

            int i = 0;
            foreach (string token in tokens)
            {
                this.frequencies[i] = float.Parse(token, CultureInfo.InvariantCulture);
                i++;
            }
        }
        else
        {
            NorleNo.LogError("City Stats DB parse error, remote string empty");
        }
    }

    public float[] GetFrequencies()
    {
        // Returns the stored array itself, so changes made by a caller change this object's data.
        // It is null when the remote string was empty.
        return this.frequencies;
    }
}

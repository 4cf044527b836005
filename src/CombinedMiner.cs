/*
 * Combines per-type miner counts, hashing rates and periods, keyed by the six miner names, into
 * one hashing rate. Once a second it marks itself active when that rate exceeds a fixed minimum,
 * unless manual control is set. The controller reads the rate and the active flag to mine.
 */
using System.Collections.Generic;
using UnityEngine;

public class CombinedMiner : MonoBehaviour
{
    public Dictionary<string, int> ammount;
    public Dictionary<string, double> hashingRate;
    public Dictionary<string, float> period;
    public double combinedMinerHashingRate;

    /// <summary>
    /// Tick length in seconds. The controller reads it once in its Start to schedule mining and
    /// multiplies each tick's gain by it.
    /// </summary>
    public float combinedMinerPeriod = 0.1f;
    double minimumHashingRate = 500000000d;
    public bool active;
    public bool manualControl;

    void Start()
    {
        active = false;
        ammount = new Dictionary<string, int>();
        hashingRate = new Dictionary<string, double>();
        period = new Dictionary<string, float>();

        ammount.Add("CPU", 0);
        ammount.Add("GPU", 0);
        ammount.Add("FPGA", 0);
        ammount.Add("ASIC", 0);
        ammount.Add("MP", 0);
        ammount.Add("CC", 0);

        hashingRate.Add("CPU", 0);
        hashingRate.Add("GPU", 0);
        hashingRate.Add("FPGA", 0);
        hashingRate.Add("ASIC", 0);
        hashingRate.Add("MP", 0);
        hashingRate.Add("CC", 0);

        // Periods start at 1.0, so the first recalculation divides by a nonzero value.
        period.Add("CPU", 1.0f);
        period.Add("GPU", 1.0f);
        period.Add("FPGA", 1.0f);
        period.Add("ASIC", 1.0f);
        period.Add("MP", 1.0f);
        period.Add("CC", 1.0f);

        RecalculateHashingRate();

        InvokeRepeating("CheckIfActive", 1.0f, 1.0f);
    }

    public void RecalculateHashingRate()
    {
        combinedMinerHashingRate = 0;
        foreach (KeyValuePair<string, double> hashingRateForEachMiner in hashingRate)
        {
            // Each type adds count times rate over period: 10 miners at 1000 with period 0.5 add
            // 20000. Code that changes the dictionaries has to call this again.
            combinedMinerHashingRate += ammount[hashingRateForEachMiner.Key] * hashingRateForEachMiner.Value / period[hashingRateForEachMiner.Key];
        }
    }

    void CheckIfActive()
    {
        if (!manualControl)
        {
            // The comparison is strictly greater, so a rate of exactly 500,000,000 stays inactive.
            if (combinedMinerHashingRate > minimumHashingRate)
            {
                active = true;
            }

            else
            {
                active = false;
            }
        }
    }

}

/*
 * Maps a bonus name plus a Cost or Effect suffix to a formula of the bonus level; lookups only
 * work once Start has filled the map.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Give all the functions to calculate the bonuses
/// </summary>
public class BonusesCalculation : MonoBehaviour
{
    public Dictionary<string, Func<int, float>> map = new Dictionary<string, Func<int, float>>();
    void Start()
    {
        map.Add("TimeCost", TimeBonusCost);
        map.Add("TimeEffect", TimeBonusEffect);
    }

    public float TimeBonusEffect(int level) {
        return level * 1;
    }

    public float TimeBonusCost(int level) {
        // Level 2 costs 100^2 = 10000.
        return (float) Math.Pow(100, level);
    }
}

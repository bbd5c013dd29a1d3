/*
 * A ScriptableObject listing league cars with their required tier, which can be queried by car.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LeagueCarsDB : ScriptableObject
{
    [SerializeField]
    private List<LeagueCar> leagueCars;
    /// <summary>
    /// Each access builds a new copy, so callers cannot change the stored list.
    /// </summary>
    public List<LeagueCar> LeagueCars { get { return new List<LeagueCar>(leagueCars); } }

    [Serializable]
    public struct LeagueCar
    {
        public CarDefinitions.CarEnum car;
        public int requiredTier;
    }

    public bool IsLeagueCar(CarDefinitions.CarEnum car)
    {
        return LeagueCars.Exists(x => x.car == car);
    }

    public int GetTier(CarDefinitions.CarEnum car)
    {
        // An unlisted car yields the default struct, so its tier is 0.
        return LeagueCars.FirstOrDefault(x => x.car == car).requiredTier;
    }
}

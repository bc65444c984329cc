/*
 * Asks for the trip of one admin container at a given timestamp.
 */
using System;


namespace EldeLio.Models.TrObjects
{
    public class UnitTripByDateReadRequest 
    {
        public long AdminContainerPKey { get; set; }

        public DateTime Timestamp { get; set; }
    }
}

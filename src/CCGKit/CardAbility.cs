/*
 * Holds one card ability built from a row of twelve string columns, parsing every column except
 * the name as an integer. It can print all twelve values back as one labeled line for inspection.
 */
using UnityEngine;


namespace CCGKit
{
    public class CardAbility
    {
        public int CardID;
        public int TriggerZoneID;
        public int TriggerEventID;
        public string AbilityName;
        public int TriggerEffectID;
        public int TargetCardStatID;
        public int TargetCardTypeID;
        public int AbilityDuration;
        public int TargetID;
        public int TargetTypeID;
        public int TargetPlayerStatID;
        public int TargetAmount;

        /// <summary>
        /// Expects at least twelve entries in a fixed column order. Index 3 is kept as text and
        /// every other entry goes through int.Parse, so a shorter array throws
        /// IndexOutOfRangeException and a non-numeric entry throws FormatException.
        /// </summary>
        public CardAbility(string[] data)
        {
            CardID = int.Parse(data[0]);
            TriggerZoneID = int.Parse(data[1]);
            TriggerEventID = int.Parse(data[2]);
            AbilityName = data[3];
            TriggerEffectID = int.Parse(data[4]);
            TargetCardStatID = int.Parse(data[5]);
            TargetCardTypeID = int.Parse(data[6]);
            AbilityDuration = int.Parse(data[7]);
            TargetID = int.Parse(data[8]);
            TargetTypeID = int.Parse(data[9]);
            TargetPlayerStatID = int.Parse(data[10]);
            TargetAmount = int.Parse(data[11]);
        }

        public override string ToString()
        {
            // Lists the fields in the same order as the constructor's columns, one "Name =>
            // value;" pair each.
            return string.Format("CardID => {0}; TriggerZoneID => {1}; TriggerEventID => {2}; AbilityName => {3}; TriggerEffectID => {4}; TargetCardStatID => {5}; TargetCardTypeID => {6}; AbilityDuration => {7}; TargetID => {8}; TargetTypeID => {9}; TargetPlayerStatID => {10}; TargetAmount => {11};", CardID, TriggerZoneID, TriggerEventID, AbilityName, TriggerEffectID, TargetCardStatID, TargetCardTypeID, AbilityDuration, TargetID, TargetTypeID, TargetPlayerStatID, TargetAmount);
        }
    }
}

/*
 * Turns one row of card data, given as an array of strings, into a CCGKit Card. The constructor
 * parses the columns by position into public fields. TransformToGameCard then builds a Card from
 * those fields. It always adds one cost and four properties, adds attack and life stats only for
 * card type 0, and adds a triggered ability only when a trigger event is set. Cost, property,
 * trigger and effect objects come from GameObjectPool, while stats, abilities and constant values
 * are created here.
 */
using UnityEngine;
using CCGKit;
using System.Collections.Generic;
using System;

public class DatabaseCard
{
    public int ID;
    public string SetName;
    public int CardTypeID;
    public string CardName;
    public string ManaType;
    public int PayingStat;
    public int PayingStatVal;
    public string Description;
    public string ImageName;
    public int MaxCopies;
    public int AttackStat;
    public int LifeStat;
    public int TriggerZoneID;
    public int TriggerEventID;
    public string AbilityName;
    public int TriggerEffectID;
    public int TargetCardStatID;
    public int TargetCardTypeID;
    public int AbilityDuration;
    public int TargetID;
    /// <summary>
    /// Read from column 20, but TransformAbilitiesPart overwrites it for effect ids 0 to 5, so
    /// after a transform it may no longer match the source row.
    /// </summary>
    public int TargetTypeID;
    public int TargetPlayerStatID;
    public int TargetAmount;
    public int Price;
    public string PlayCardSFX;
    public string ActiveCardSFX;
    public string ActiveCardVFX;
    public DateTime TradeStart;
    public DateTime TradeEnd;

    /// <summary>
    /// Columns are read strictly by position, so data must hold at least 27 entries or an
    /// IndexOutOfRangeException escapes. Every numeric column goes through int.Parse, which throws
    /// on empty or non-numeric text. The trade-date columns 27 and 28 may be absent.
    /// </summary>
    public DatabaseCard(string[] data)
    {
        ID = int.Parse(data[0]);
        SetName = data[1];
        CardTypeID = int.Parse(data[2]);
        CardName = data[3];
        ManaType = data[4];
        PayingStat = int.Parse(data[5]);
        PayingStatVal = int.Parse(data[6]);
        Description = data[7];
        ImageName = data[8];
        MaxCopies = int.Parse(data[9]);
        AttackStat = int.Parse(data[10]);
        LifeStat = int.Parse(data[11]);
        TriggerZoneID = int.Parse(data[12]);
        TriggerEventID = int.Parse(data[13]);
        AbilityName = data[14];
        TriggerEffectID = int.Parse(data[15]);
        TargetCardStatID = int.Parse(data[16]);
        TargetCardTypeID = int.Parse(data[17]);
        AbilityDuration = int.Parse(data[18]);
        TargetID = int.Parse(data[19]);
        TargetTypeID = int.Parse(data[20]);
        TargetPlayerStatID = int.Parse(data[21]);
        TargetAmount = int.Parse(data[22]);
        Price = int.Parse(data[23]);
        PlayCardSFX = data[24];
        ActiveCardSFX = data[25];
        ActiveCardVFX = data[26];

        // The bare catch covers a missing column as well as unparsable text. Because both fields
        // are reset, a valid start date is discarded when only the end date fails.
        // Convert.ToDateTime reads the text using the current culture's format rules.
        try
        {
            TradeStart = Convert.ToDateTime(data[27]);
            TradeEnd = Convert.ToDateTime(data[28]);
        }
        catch
        {
            TradeStart = new DateTime(2001, 1, 1);
            TradeEnd = new DateTime(2099, 12, 1);
        }
    }

    /// <summary>
    /// Returns a new Card on each call. Repeated calls pick the same target type, because the
    /// TargetTypeID rewrite in TransformAbilitiesPart depends only on TriggerEffectID.
    /// </summary>
    public Card TransformToGameCard()
    {
        Card card = new Card();

        // Set up the card's attributes.
        card.currentId = ID;
        card.cardTypeId = CardTypeID;
        card.name = CardName;
        card.mana = ManaType;
        card.imageName = ImageName;
        card.price = Price;

        card.tradeStart = TradeStart;
        card.tradeEnd = TradeEnd;

        TransformCostPart(card);
        TransformPropertiesPart(card);

        // If it is a Creature card, also assign the card stats.
        if (CardTypeID == 0)
        {
            TransformStatsPart(card);
        }

        // Transform triggered abilities and effects.
        if (TriggerEventID != -1)
        {
            // A TriggerEventID of -1 marks a card with no ability. Any other value takes this
            // path, and the transform does not read the value otherwise.
            TransformAbilitiesPart(card);
        }

        return card;
    }

    /// <summary>
    /// Adds exactly one cost, in which the pooled resource cost pays PayingStatVal of the stat
    /// PayingStat.
    /// </summary>
    private void TransformCostPart(Card card)
    {
        PayResourceCost resource = GameObjectPool.GetCost() as PayResourceCost;
        resource.statId = PayingStat;
        resource.value = PayingStatVal;
        card.costs.Add(resource);
    }

    /// <summary>
    /// Adds four named properties in the fixed order Text, Picture, MaxCopies, Material. ImageName
    /// feeds both the Picture property and card.imageName, and Material is left null.
    /// </summary>
    private void TransformPropertiesPart(Card card)
    {
        StringProperty textProperty = GameObjectPool.GetTextProperty() as StringProperty;
        StringProperty pictureProperty = GameObjectPool.GetPictureProperty() as StringProperty;
        IntProperty maxCopiesProperty = GameObjectPool.GetMaxCopiesProperty() as IntProperty;
        StringProperty materialProperty = GameObjectPool.GetMaterialProperty() as StringProperty;

        textProperty.name = "Text";
        textProperty.value = Description;

        pictureProperty.name = "Picture";
        pictureProperty.value = ImageName;

        maxCopiesProperty.name = "MaxCopies";
        maxCopiesProperty.value = MaxCopies;

        materialProperty.name = "Material";
        materialProperty.value = null;

        card.properties.Add(textProperty);
        card.properties.Add(pictureProperty);
        card.properties.Add(maxCopiesProperty);
        card.properties.Add(materialProperty);
    }

    /// <summary>
    /// Attack gets stat id 0 and Life gets stat id 1, each with minValue 0 and maxValue 99. Base
    /// and original values start equal, so a row with attack 3 and life 5 gives Attack 3 and Life
    /// 5.
    /// </summary>
    private void TransformStatsPart(Card card)
    {
        Stat attack = new Stat();
        Stat life = new Stat();

        attack.statId = 0;
        attack.name = "Attack";
        attack.baseValue = AttackStat;
        attack.originalValue = AttackStat;
        attack.minValue = 0;
        attack.maxValue = 99;

        life.statId = 1;
        life.name = "Life";
        life.baseValue = LifeStat;
        life.originalValue = LifeStat;
        life.minValue = 0;
        life.maxValue = 99;

        card.stats.Add(attack);
        card.stats.Add(life);
    }

    /// <summary>
    /// Wraps a pooled zone-entry trigger on zone TriggerZoneID and the pooled effect for
    /// TriggerEffectID into one triggered ability. It then configures the effect, picks a target
    /// class and appends the ability to the card.
    /// </summary>
    private void TransformAbilitiesPart(Card card)
    {
        TriggeredAbility abilityEnterTable = new TriggeredAbility();

        OnCardEnteredZoneTrigger triggerEnterTable = GameObjectPool.GetTrigger();
        triggerEnterTable.zoneId = TriggerZoneID;
        abilityEnterTable.trigger = triggerEnterTable;
        abilityEnterTable.name = AbilityName;
        abilityEnterTable.type = AbilityType.Triggered;

        // The switch casts the pooled effect to the concrete type each id expects. An id outside 0
        // to 5 leaves the effect as the pool returned it and keeps TargetTypeID from the data.
        Effect effectEnterTable = GameObjectPool.GetEffect(TriggerEffectID);

        switch(TriggerEffectID)
        {
            case 0:
                DecreaseCardStatEffect decreaseEffect = effectEnterTable as DecreaseCardStatEffect;
                ConstantValue decreaseValue = new ConstantValue();
                decreaseValue.constant = TargetAmount;

                decreaseEffect.gameZoneId = TriggerZoneID;
                decreaseEffect.cardTypeId = TargetCardTypeID;
                decreaseEffect.statId = TargetCardStatID;
                decreaseEffect.value = decreaseValue;
                decreaseEffect.duration = AbilityDuration;

                // Card-stat effects force TargetTypeID to 1, so the target is chosen among card
                // targets whatever the data column said.
                TargetTypeID = 1;
                break;
            case 1:
                DecreasePlayerStatEffect decreasePlayerEffect = effectEnterTable as DecreasePlayerStatEffect;
                ConstantValue decreasePlayerValue = new ConstantValue();
                decreasePlayerValue.constant = TargetAmount;

                decreasePlayerEffect.statId = TargetPlayerStatID;
                decreasePlayerEffect.value = decreasePlayerValue;
                decreasePlayerEffect.duration = AbilityDuration;

                // Player-stat effects force TargetTypeID to 0, so the target is chosen among
                // player targets.
                TargetTypeID = 0;
                break;
            case 2:
                // Drawing uses only TargetAmount, as the card count, and ignores the zone, stat
                // and duration columns, yet the target type is still set to cards.
                DrawCardsEffect drawEffect = effectEnterTable as DrawCardsEffect;

                drawEffect.numCards = TargetAmount;

                TargetTypeID = 1;
                break;
            case 3:
                IncreaseCardStatEffect increaseEffect = effectEnterTable as IncreaseCardStatEffect;
                ConstantValue increaseValue = new ConstantValue();
                increaseValue.constant = TargetAmount;

                increaseEffect.gameZoneId = TriggerZoneID;
                increaseEffect.cardTypeId = TargetCardTypeID;
                increaseEffect.statId = TargetCardStatID;
                increaseEffect.value = increaseValue;
                increaseEffect.duration = AbilityDuration;

                TargetTypeID = 1;
                break;
            case 4:
                IncreasePlayerStatEffect increasePlayerEffect = effectEnterTable as IncreasePlayerStatEffect;
                ConstantValue increasePlayerValue = new ConstantValue();
                increasePlayerValue.constant = TargetAmount;

                increasePlayerEffect.statId = TargetPlayerStatID;
                increasePlayerEffect.value = increasePlayerValue;
                increasePlayerEffect.duration = AbilityDuration;

                TargetTypeID = 0;
                break;
            case 5:
                SetCardStatEffect setCardStatEffect = effectEnterTable as SetCardStatEffect;
                ConstantValue setCardStatValue = new ConstantValue();
                setCardStatValue.constant = TargetAmount;

                setCardStatEffect.gameZoneId = TriggerZoneID;
                setCardStatEffect.cardTypeId = TargetCardTypeID;
                setCardStatEffect.statId = TargetCardStatID;
                setCardStatEffect.value = setCardStatValue;
                setCardStatEffect.duration = AbilityDuration;

                TargetTypeID = 1;
                break;
            default:
                break;
        }

        abilityEnterTable.effect = effectEnterTable;

        // TargetTypeID 0 selects subclasses of PlayerTargetBase, and any other value, such as 2
        // from the data, selects subclasses of CardTargetBase.
        List<Type> subTypes = null;
        if (TargetTypeID == 0)
        {
            subTypes = new List<Type>(ReflectionHelpers.GetAllDerivedTypes(AppDomain.CurrentDomain, typeof(PlayerTargetBase)));
        }
        else
        {
            subTypes = new List<Type>(ReflectionHelpers.GetAllDerivedTypes(AppDomain.CurrentDomain, typeof(CardTargetBase)));
        }

        // TargetID is a zero-based index into the derived-type list in the order ReflectionHelpers
        // returns it, so the target class depends on that order. An index past the end throws
        // ArgumentOutOfRangeException.
        Target target = Activator.CreateInstance(subTypes[TargetID]) as Target;

        abilityEnterTable.target = target;

        card.abilities.Add(abilityEnterTable);
    }

    /// <summary>
    /// Lists all 29 fields in the constructor's column order, so the output lines up with the
    /// source row, except that TargetTypeID may show the value written by TransformAbilitiesPart.
    /// </summary>
    public override string ToString()
    {
        return string.Format("ID => {0}; SetName => {1}; CardTypeID => {2}; CardName => {3}; ManaType => {4}; PayingStat => {5}; PayingStatVal => {6}; Description => {7}; ImageName => {8}; MaxCopies => {9}; AttackStat => {10}; LifeStat => {11}; TriggerZoneID => {12}; TriggerEventID => {13}; AbilityName => {14}; TriggerEffectID => {15}; TargetCardStatID => {16}; TargetCardTypeID => {17}; AbilityDuration => {18}; TargetID => {19}; TargetTypeID => {20}; TargetPlayerStatID => {21}; TargetAmount => {22}; Price => {23}; PlayCardSFX => {24}; ActiveCardSFX => {25}; ActiveCardVFX => {26}; TradeStart => {27}; TradeEnd => {28};", ID, SetName, CardTypeID, CardName, ManaType, PayingStat, PayingStatVal, Description, ImageName, MaxCopies, AttackStat, LifeStat, TriggerZoneID, TriggerEventID, AbilityName, TriggerEffectID, TargetCardStatID, TargetCardTypeID, AbilityDuration, TargetID, TargetTypeID, TargetPlayerStatID, TargetAmount, Price, PlayCardSFX, ActiveCardSFX, ActiveCardVFX, TradeStart, TradeEnd);
    }
}

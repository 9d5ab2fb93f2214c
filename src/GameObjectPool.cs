/*
 * Pre-builds pools of card-building objects (costs, four property lists, zone-entry triggers and
 * effects) by creating instances through reflection, so later code can take ready-made objects
 * instead of constructing them. Init must run before any getter: it empties every list, then fills
 * it. Each getter removes the object it returns, so an object is handed out only once until Init
 * runs again. All lists are public static state shared by every caller.
 */
using CCGKit;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class GameObjectPool
{
    public static List<object> costs = new List<object>();
    public static List<object> textProperties = new List<object>();
    public static List<object> pictureProperties = new List<object>();
    public static List<object> maxCopiesProperties = new List<object>();
    public static List<object> materialProperties = new List<object>();
    public static List<OnCardEnteredZoneTrigger> triggers = new List<OnCardEnteredZoneTrigger>();
    public static List<EffectType> effects = new List<EffectType>();

    /// <summary>
    /// Clears first, so calling Init again replaces the pools rather than adding to them.
    /// </summary>
    public static void Init(int count)
    {
        ClearLists();

        Type[] costTypes = ReflectionHelpers.GetAllDerivedTypes(AppDomain.CurrentDomain, typeof(Cost));
        Type[] propTypes = ReflectionHelpers.GetAllDerivedTypes(AppDomain.CurrentDomain, typeof(Property));
        List<Type> triggerTypes = new List<Type>(ReflectionHelpers.GetAllDerivedTypes(AppDomain.CurrentDomain, typeof(Trigger)));
        List<Type> effectTypes = new List<Type>(ReflectionHelpers.GetAllDerivedTypes(AppDomain.CurrentDomain, typeof(Effect)));
        // Abstract types are dropped because Activator.CreateInstance cannot instantiate them.
        effectTypes.RemoveAll(x => x.IsAbstract);

        for (int i = 0; i < count; i++)
        {
            // Types are picked by fixed positions in the arrays ReflectionHelpers returns; text,
            // picture and material properties all use propTypes[1].
            var cost = Activator.CreateInstance(costTypes[0]);
            var textProperty = Activator.CreateInstance(propTypes[1]);
            var pictureProperty = Activator.CreateInstance(propTypes[1]);
            var maxCopiesProperty = Activator.CreateInstance(propTypes[0]);
            var materialProperty = Activator.CreateInstance(propTypes[1]);
            var trigger = Activator.CreateInstance(triggerTypes[3]) as OnCardEnteredZoneTrigger;

            costs.Add(cost);
            textProperties.Add(textProperty);
            pictureProperties.Add(pictureProperty);
            maxCopiesProperties.Add(maxCopiesProperty);
            materialProperties.Add(materialProperty);
            triggers.Add(trigger);
        }


        // Integer division: count 5 gives 2 rounds, so with 3 effect types the pool holds 6
        // effects with IDs 0,1,2,0,1,2.
        for (int i = 0; i < count/2; i++)
        {
            for (int j = 0; j < effectTypes.Count; j++)
            {
                Effect effect = Activator.CreateInstance(effectTypes[j]) as Effect;
                // The ID is the type's index j in effectTypes, so equal IDs always mean the same
                // effect type.
                EffectType eType = new EffectType(j,effect);
                effects.Add(eType);
            }
        }
    }

    /// <summary>
    /// First() throws InvalidOperationException once the pool is empty; the same behaviour holds
    /// for the other getters.
    /// </summary>
    public static object GetCost()
    {
        var cost = costs.First();
        costs.Remove(cost);
        return cost;
    }

    public static object GetTextProperty()
    {
        var prop = textProperties.First();
        textProperties.Remove(prop);
        return prop;
    }

    public static object GetPictureProperty()
    {
        var prop = pictureProperties.First();
        pictureProperties.Remove(prop);
        return prop;
    }


    public static object GetMaxCopiesProperty()
    {
        var prop = maxCopiesProperties.First();
        maxCopiesProperties.Remove(prop);
        return prop;
    }

    public static object GetMaterialProperty()
    {
        var prop = materialProperties.First();
        materialProperties.Remove(prop);
        return prop;
    }

    public static OnCardEnteredZoneTrigger GetTrigger()
    {
        var trigger = triggers.First();
        triggers.Remove(trigger);
        return trigger;
    }

    /// <summary>
    /// Takes the earliest pooled effect with this ID; throws if none with that ID remains.
    /// </summary>
    public static Effect GetEffect(int ID)
    {
        var effect = effects.First(eff => eff.ID == ID);
        effects.Remove(effect);
        return effect.effect;
    }

    private static void ClearLists()
    {
        costs.Clear();
        textProperties.Clear();
        pictureProperties.Clear();
        maxCopiesProperties.Clear();
        materialProperties.Clear();
        triggers.Clear();
        effects.Clear();
    }
}

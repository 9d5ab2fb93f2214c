using CCGKit;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class GameObjectPool
{
    public static List<object> costs = new List<object>();
    public static List<object> props1 = new List<object>();
    public static List<object> props2 = new List<object>();
    public static List<object> props3 = new List<object>();
    public static List<object> props4 = new List<object>();
    public static List<OnCardEnteredZoneTrigger> triggers = new List<OnCardEnteredZoneTrigger>();
    public static List<EffectType> effects = new List<EffectType>();

    public static void Init(int count)
    {
        ClearLists();

        Type[] costTypes = ReflectionHelpers.GetAllDerivedTypes(AppDomain.CurrentDomain, typeof(Cost));
        Type[] propTypes = ReflectionHelpers.GetAllDerivedTypes(AppDomain.CurrentDomain, typeof(Property));
        List<Type> triggerTypes = new List<Type>(ReflectionHelpers.GetAllDerivedTypes(AppDomain.CurrentDomain, typeof(Trigger)));
        List<Type> effectTypes = new List<Type>(ReflectionHelpers.GetAllDerivedTypes(AppDomain.CurrentDomain, typeof(Effect)));
        // Activator.CreateInstance cannot build abstract types, so only concrete effects stay, and
        // each effect's ID is its position in this filtered list.
        effectTypes.RemoveAll(x => x.IsAbstract);

        for (int i = 0; i < count; i++)
        {
            // The fixed indices pick types by the order GetAllDerivedTypes returns them, so adding
            // or removing a derived type can change what is built here.
            var cost = Activator.CreateInstance(costTypes[0]);
            var prop1 = Activator.CreateInstance(propTypes[1]);
            var prop2 = Activator.CreateInstance(propTypes[1]);
            var prop3 = Activator.CreateInstance(propTypes[0]);
            var prop4 = Activator.CreateInstance(propTypes[1]);
            // If that type is not an OnCardEnteredZoneTrigger, the cast stores null.
            var trigger = Activator.CreateInstance(triggerTypes[3]) as OnCardEnteredZoneTrigger;

            costs.Add(cost);
            props1.Add(prop1);
            props2.Add(prop2);
            props3.Add(prop3);
            props4.Add(prop4);
            triggers.Add(trigger);
        }


        // Each round adds one of every effect type, e.g. count 10 with 3 types gives 15 entries, 5
        // per ID; count 1 gives none.
        for (int i = 0; i < count/2; i++)
        {
            for (int j = 0; j < effectTypes.Count; j++)
            {
                Type eTypes = effectTypes[j];
                Effect effect = Activator.CreateInstance(eTypes) as Effect;
                EffectType eType = new EffectType(j,effect);
                effects.Add(eType);
            }
        }
    }

    /// <summary>
    /// Items are handed out once and never refilled; First throws on an empty list.
    /// </summary>
    public static object GetCost()
    {
        var cost = costs.First();
        costs.Remove(cost);
        return cost;
    }

    public static object GetProp1()
    {
        var prop = props1.First();
        props1.Remove(prop);
        return prop;
    }

    public static object GetProp2()
    {
        var prop = props2.First();
        props2.Remove(prop);
        return prop;
    }


    public static object GetProp3()
    {
        var prop = props3.First();
        props3.Remove(prop);
        return prop;
    }

    public static object GetProp4()
    {
        var prop = props4.First();
        props4.Remove(prop);
        return prop;
    }

    public static OnCardEnteredZoneTrigger GetTrigger()
    {
        var trigger = triggers.First();
        triggers.Remove(trigger);
        return trigger;
    }

    /// <summary>
    /// Throws InvalidOperationException once no entry with this ID remains.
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
        props1.Clear();
        props2.Clear();
        props3.Clear();
        props4.Clear();
        triggers.Clear();
        effects.Clear();
    }
}

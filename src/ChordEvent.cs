/*
 * Holds one six-string chord at a tick: a fret, finger, right-hand action and dynamic for each
 * string, plus a duration and two optional names. serialize writes the per-string arrays as
 * comma-separated lists under short keys. parse reads them back and accepts either the short or
 * the long key name for frets, actions and fingers. The copy constructor, parse, serialize,
 * ToString and DoesHaveSameData all walk indices 0 to 5, so every per-string array must hold at
 * least six entries.
 */
using System;
using UnityEngine;
using Drasaren.WelEvaluator;
using Drasaren;
using Drasaren.DetailedParserTree;

public class ChordEvent : Entity
{
    /// <summary>
    /// A negative fret is shown as X in ToString and does not count as fretted in serialize.
    /// </summary>
    public sbyte[] frets = { -1, -1, -1, -1, -1, -1 };
    public sbyte[] fingers = { -1, -1, -1, -1, -1, -1 };
    public Drasaren.WelEvaluator.ActionType[] actions = new ActionType[6];
    public Dynamic[] dynamics = { Dynamic.Invalid, Dynamic.Invalid, Dynamic.Invalid, Dynamic.Invalid, Dynamic.Invalid, Dynamic.Invalid };
    public int duration = 192;
    /// <summary>
    /// The copy constructor copies this value, but serialize does not write it and DoesHaveSameData
    /// does not compare it.
    /// </summary>
    public float fduration = 0f;
    public string shortName = String.Empty;
    public string longName = String.Empty;
    public int parentChordAreaEventId = 0;

    public ChordEvent()
    {

    }

    /// <summary>
    /// Copies element by element into this object's own field-initialised arrays, so the copy and
    /// the source never share an array instance and later edits to one don't show in the other.
    /// </summary>
    public ChordEvent(ChordEvent copy) : base(copy)
    {
        for(int i = 0; i < 6; i++)
        {
            this.frets[i] = copy.frets[i];
            this.actions[i] = copy.actions[i];
            this.fingers[i] = copy.fingers[i];
            this.dynamics[i] = copy.dynamics[i];
        }
        this.duration = copy.duration;
        this.fduration = copy.fduration;
        this.shortName = copy.shortName;
        this.longName = copy.longName;
    }

    /// <summary>
    /// Backed by sbyte so serialize can write it as a number and parse can cast a parsed sbyte
    /// straight back. Invalid (-1) is the default for every string.
    /// </summary>
    public enum Dynamic : sbyte
    {
        Invalid = -1,
        PPP = 0,
        PP,
        P,
        MP,
        MF,
        F,
        FF,
        FFF
    }

    public override int typeID()
    {
        return 8;
    }

    public override string ToString()
    {
        // Example: shortName "C" with frets -1,3,2,0,1,0 gives "ChordEventCX32010@" followed by
        // tick.
        string str = "ChordEvent" + shortName;
        for(int i = 0; i < 6; i++)
        {
            if(frets[i] < 0)
            {
                str += "X";
            }
            else
            {
                str += frets[i];
            }
        }
        return str + "@" + Utils.formatNumber(tick);
    }

    public override void serialize(Section section)
    {
        base.serialize(section);
        section.setValue("duration", Utils.formatNumber(duration));
        if(!String.IsNullOrEmpty(shortName))
            section.setValue("shortName", shortName);

        if(!String.IsNullOrEmpty(longName))
            section.setValue("longName", longName);

        string fretsStr = Utils.formatNumber(frets[0]);
        string actionsStr = Utils.formatNumber((int)actions[0]);
        string fingersStr = Utils.formatNumber(fingers[0]);
        string dynamicsStr = Utils.formatNumber((int)dynamics[0]);
	
        // If only one string is fretted, the right hand action is written as 4
        int fretted = 0;
        // The count stops once it passes 1, since only "exactly one" matters. Example: frets
        // -1,-1,3,-1,-1,-1 give fretted 1, so RH is written with none for strings 0,1,3,4,5 and
        // pick for string 2, whatever the actions array holds.
        for(int i = 0; i < 6; i++)
        {
            if(frets[i] >= 0)
                ++fretted;
            if(fretted > 1)
                break;
        }
        if(fretted == 1)
            actionsStr = Utils.formatNumber(frets[0] >= 0 ? (int)Drasaren.WelEvaluator.ActionType.pick : (int)Drasaren.WelEvaluator.ActionType.none);

        for (int i = 1; i < 6; i++)
        {
            fretsStr += "," + Utils.formatNumber(frets[i]);
            // Index 0 is written before the loop, with the same single-string rule of 4 or -1.
            actionsStr += "," + Utils.formatNumber(fretted == 1 ? (frets[i] >= 0 ? (int)Drasaren.WelEvaluator.ActionType.pick : (int)Drasaren.WelEvaluator.ActionType.none) : (int) actions[i]);
            fingersStr += "," + Utils.formatNumber(fingers[i]);
            dynamicsStr += "," + Utils.formatNumber((int)dynamics[i]);
        }

        // Writes the keys LH, RH, F and D. parse also accepts leftHand, rightHand and fingers for
        // the first three.
        section.setValue("LH", fretsStr);
        section.setValue("RH", actionsStr);
        section.setValue("F", fingersStr);
        section.setValue("D", dynamicsStr);
    }

    protected override Entity parse (Section section)
    {
        // Starts from a fresh ChordEvent, so any optional key that is absent leaves its field at
        // the default (-1, Invalid or an empty name).
        ChordEvent chord = new ChordEvent();
        chord.duration = Utils.parseInt (section.getValue ("duration"));
        if(section["shortName"] != null)
            chord.shortName = section.getValue("shortName");
        if(section["longName"] != null)
            chord.longName = section.getValue("longName");
        // depending on the source of the data, the name of the element differs, try both
        string[] fretsStr = null;
        // When both spellings are present, the long one (leftHand, rightHand, fingers) wins.
        if (section["leftHand"] != null)
            fretsStr = section.getValue ("leftHand").Split(new[] { ',' });
        else if (section["LH"] != null)
            fretsStr = section.getValue ("LH").Split(new[] { ',' });

        string[] actionsStr = null;
        if (section["rightHand"] != null)
            actionsStr = section.getValue("rightHand").Split(new[] { ',' });
        else if (section["RH"] != null)
            actionsStr = section.getValue("RH").Split(new[] { ',' });

        string fingersStr = null;
        if(section["fingers"] != null)
        {
            fingersStr = section.getValue("fingers");
        }
        else if(section["F"] != null)
        {
            fingersStr = section.getValue("F");
        }

        // Fingers and dynamics are optional. When present, the list must have at least six
        // comma-separated items, because indices 0 to 5 are read directly.
        if(fingersStr != null)
        {
            string[] fstr = fingersStr.Split(new[] { ',' });
            for (int i = 0; i < 6; i++)
                chord.fingers[i] = Utils.parseSByte(fstr[i]);
        }

        if(section["D"] != null)
        {
            string[] dynamicsStr = section.getValue("D").Split(new[] { ',' });
            for (int i = 0; i < 6; i++)
                    chord.dynamics[i] = (ChordEvent.Dynamic)Utils.parseSByte(dynamicsStr[i]);
        }

        // Frets and actions have no fallback, so one key of each pair (LH or leftHand, RH or
        // rightHand) must be present with six values.
        for (int i = 0; i < 6; i++) 
		{
			chord.frets[i] = Utils.parseSByte (fretsStr[i]);
			// Parsed as an int and narrowed to sbyte before the enum cast, which matches the sbyte
			// comparison in DoesHaveSameData.
			chord.actions[i] = (Drasaren.WelEvaluator.ActionType)(sbyte)Utils.parseInt (actionsStr[i]);
		}
        return chord;
    }

    public override Entity Copy()
    {
        return new ChordEvent (this);
    }

    public override bool DoesHaveSameData(Entity to)
    {
        if(base.DoesHaveSameData(to) == false)
            return false;

        // Callers must pass a ChordEvent or a subclass such as ArpeggioEvent; otherwise this cast
        // throws InvalidCastException, unless the base check has already returned false.
        ChordEvent toChord = (ChordEvent)to;

        if(toChord.duration != duration)
            return false;

        if(toChord.longName != longName)
            return false;
        
        if(toChord.shortName != shortName)
            return false;

        // Compares string by string and returns false at the first mismatch. Actions and dynamics
        // are compared through their sbyte values.
        for(int i = 0; i < 6; i++)
        {
            if(toChord.frets[i] != frets[i])
                return false;

            if(toChord.fingers[i] != fingers[i])
                return false;

            if((sbyte)toChord.actions[i] != (sbyte)actions[i])
                return false;

            if((sbyte)toChord.dynamics[i] != (sbyte)dynamics[i])
                return false;
        }

        return true;
    }
}

/*
 * Marks a chord as an arpeggio. It reuses all of ChordEvent's data, saving and comparison, and
 * differs only in its type ID, its text form and the concrete type that parsing and copying
 * return.
 */
using UnityEngine;
using Drasaren.WelEvaluator;
using Drasaren;
using Drasaren.DetailedParserTree;

public class ArpeggioEvent : ChordEvent 
{
    public ArpeggioEvent()
    {

    }

    public ArpeggioEvent(ChordEvent copy) : base(copy)
    {}

    public override int typeID()
    {
        return 5;
    }

    public override string ToString()
    {
        string str = "ArpggioEvent" + shortName;
        for(int i = 0; i < 6; i++)
        {
            if(frets[i] < 0)
            {
                str += "X";
            }
            else
            {
                str += Utils.formatNumber(frets[i]);
            }
        }
        return str + "@" + Utils.formatNumber(tick);
    }

    protected override Entity parse (Section section)
    {
        // Lets the base parser fill a plain ChordEvent, then copies it into a new ArpeggioEvent so
        // the parsed result keeps the arpeggio type.
        return new ArpeggioEvent((ChordEvent)(base.parse(section)));
    }

    public override Entity Copy()
    {
        return new ArpeggioEvent (this);
    }

    public override bool DoesHaveSameData(Entity to)
    {
        return base.DoesHaveSameData(to);
    }
}

using System.Collections.Generic;
using Drasaren.DetailedParserTree;
using Drasaren.WelEvaluator;
using UnityEngine;
using Xunit;

public class ChordEventTests
{
	/// <summary>
	/// Builds one chord section with a C shape at tick 384, typed 8. The arpeggio test reuses it
	/// and prints type 5 regardless.
	/// </summary>
	static Section ChordSection()
	{
		Section section = new Section();
		section.setValue("type", "8");
		section.setValue("tick", "384");
		section.setValue("duration", "96");
		section.setValue("shortName", "C");
		section.setValue("leftHand", "-1,3,2,0,1,0");
		section.setValue("LH", "0,0,0,0,0,0");
		section.setValue("RH", "-1,2,2,2,2,2");
		section.setValue("F", "-1,3,2,-1,1,-1");
		section.setValue("D", "-1,4,4,4,4,4");
		return section;
	}

	[Fact]
	public void ChordSectionParsesAndItsPrintAndCopyAgree()
	{
		EngineHost.Reset();
		ChordEvent chord = (ChordEvent)new ChordEvent().parseSection(ChordSection());
		Assert.Equal("ChordEventCX32010@384", chord.ToString());
		Assert.Equal(ActionType.downStrum, chord.actions[1]);
		Assert.Equal(ChordEvent.Dynamic.MF, chord.dynamics[1]);

		// Setting one fret breaks DoesHaveSameData and restoring it brings equality back. The test
		// can pass only if the copy has its own frets array rather than the original's.
		ChordEvent copy = (ChordEvent)chord.Copy();
		copy.frets[1] = 5;
		Assert.False(copy.DoesHaveSameData(chord));
		copy.frets[1] = 3;
		Assert.True(copy.DoesHaveSameData(chord));

		Section printed = new Section();
		Section copyPrinted = new Section();
		chord.serialize(printed);
		copy.serialize(copyPrinted);
		foreach(string key in new[] { "type", "tick", "duration", "shortName", "LH", "RH", "F", "D" })
			Assert.Equal(printed.getValue(key), copyPrinted.getValue(key));
		// The printed LH holds the leftHand frets, not the all-zero LH the section was read from,
		// and longName is not written at all.
		Assert.Equal("-1,3,2,0,1,0", printed["LH"]);
		Assert.Null(printed["longName"]);
		Assert.True(new ChordEvent().parseSection(printed).DoesHaveSameData(chord));
	}

	[Fact]
	public void SingleFrettedStringPrintsPickActions()
	{
		EngineHost.Reset();
		ChordEvent note = new ChordEvent();
		note.frets[2] = 5;
		note.actions[2] = ActionType.downStrum;
		Section printed = new Section();
		note.serialize(printed);
		// frets[2] = 5 with a down strum prints 4 in that string's RH slot and -1 in the others.
		// The second serialize overwrites RH in the same section, and frets[0] = 3 with no action
		// set also gives 4, in the first slot.
		Assert.Equal("-1,-1,4,-1,-1,-1", printed["RH"]);

		ChordEvent first = new ChordEvent();
		first.frets[0] = 3;
		first.serialize(printed);
		Assert.Equal("4,-1,-1,-1,-1,-1", printed["RH"]);
	}

	[Fact]
	public void ArpeggioKeepsItsOwnTypeID()
	{
		EngineHost.Reset();
		Entity arpeggio = new ArpeggioEvent().parseSection(ChordSection());
		Assert.IsType<ArpeggioEvent>(arpeggio);
		Assert.IsType<ArpeggioEvent>(arpeggio.Copy());
		Section printed = new Section();
		arpeggio.serialize(printed);
		Assert.Equal("5", printed["type"]);
	}

	[Fact]
	public void MissingKeys()
	{
		EngineHost.Reset();
		Section section = ChordSection();
		Section partial = new Section();
		foreach(string key in new[] { "tick", "duration", "LH", "RH" })
			partial.setValue(key, section.getValue(key));
		ChordEvent chord = (ChordEvent)new ChordEvent().parseSection(partial);
		// With shortName, leftHand, F and D absent, parsing still succeeds, giving an empty name,
		// fingers of all -1 and Invalid dynamics.
		Assert.Equal(string.Empty, chord.shortName);
		Assert.Equal(new sbyte[] { -1, -1, -1, -1, -1, -1 }, chord.fingers);
		Assert.Equal(ChordEvent.Dynamic.Invalid, chord.dynamics[0]);

		Section noDuration = new Section();
		noDuration.setValue("LH", "0,0,0,0,0,0");
		noDuration.setValue("RH", "0,0,0,0,0,0");
		// duration has no fallback: without it, parsing throws and the message names the key.
		KeyNotFoundException missing = Assert.Throws<KeyNotFoundException>(() => new ChordEvent().parseSection(noDuration));
		Assert.Contains("duration", missing.Message);
	}
}

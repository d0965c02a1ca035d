/*
 * Shared enumerations and one constant for note evaluation: bend expressions, strum and pick
 * actions, bend phases, chord kinds, and index sets for song features and thresholds.
 */
namespace Drasaren.WelEvaluator {
	public enum ExpressionType {
		none = -1, //!< anything else than expression
		bend = 0,
		bendHold = 1,
		bendRelease = 2,
		bendHoldRelease = 3,
		preBendRelease = 4,
		preBendHoldRelease = 5,
		bendReleaseBendRelease = 6,
		/// <summary>
		/// Counts the real expression kinds 0 to 6; none is not included.
		/// </summary>
		expressionTypeCount = 7
	};

	internal static class Constants
	{
		/// <summary>
		/// Number of frames over which lesson progress is smoothed.
		/// </summary>
		public const int lessonProgressSmoothFrames = 5;
	}

	public enum EvaluationMode
	{
		performingExercise = 0,
		waitForNote = 1
	}

	public enum ActionType : sbyte
   	{
    	none = -1,
    	strumAny = 0,
    	upStrum = 1,
    	downStrum = 2,
    	mutedStrum = 3,
    	pick = 4,
    	trainStrum = 5,
    	percussiveEvent = 6,
    	trainPick = 7,
    	trainPickNull = 8,
    	trainStrumNull = 9,
    	/// <summary>
    	/// These aliases share values with 0 to 3, so each of those values has two names and
    	/// ToString may return either.
    	/// </summary>
    	strum = strumAny,
    	strumUp = upStrum,
    	strumDown = downStrum,
    	mutedStrumDown = mutedStrum,
    	/// <summary>
    	/// The muted up strum has no earlier equivalent, so it takes the next free value, 10.
    	/// </summary>
    	mutedStrumUp = 10
   };

	public enum BendState
	{
		bendStart = 0,
		upTransition = 1,
		bendGoal = 2,
		bendGoalTail = 3,
		downTransition = 4,
		releaseGoal = 5,
		releaseGoalTail = 6,
		preBendStart = 7
	};

	public enum BendEvaluationMode
	{
		performingExercise = 1,
		bendTrainer = 2
	}

	public enum ChordType
	{
		unknown = -1,
		none = 0,
		addTwo = 2,
		minor = 3,
		major = 4,
		susFour = 5,
		diminished = 6,
		power = 7,
		augmented = 8,
		sixth = 9,
		seventh = 10,
		majSeventh = 11,
		octave = 12,
		singleNote = 13,
		interval = 14,
		sevenAddEleventh = 15
	}

	public enum songFeatureId {
		biasTerm = 0,
		noteDIByString = 1,
		noteDIByStringDiff = 2,
		noteSequenceIsNew = 3,
		noteDIByFret = 4,
		noteDIByFretDiff = 5,
		chordActiveStringCount = 6,
		chordIsNew = 7,
		chordDIByFret = 8,
		chordDIByFretDiff = 9,
		/// <summary>
		/// Counts the ten feature slots 0 to 9, including biasTerm.
		/// </summary>
		totalFeatureCount = 10
	}
	
	/// <summary>
	/// The threshold ids run from zero, so each of these enums can index its own threshold array.
	/// </summary>
	public enum percussionThreshId {
		onsetThr = 0,
		decayRateThr = 1,
		nonTonalityThr = 2,
		micLevelThr = 3
	}
	
	public enum singleNoteThreshId {
		pointsThr = 0,
		punchThr = 1,
		relativePunchThr = 2,
		micLevelAfterCrosstalkThr = 3
	}
	
	public enum chordThreshId {
		pointsThr = 0,
		punchThr = 1,
		micLevelAfterCrosstalkThr = 2
	}
}

/*
 * Turns pitch estimates from an attached WelEvaluator into tuner state for a set of target notes,
 * by default six notes named E A D G B E. Audio blocks enter through handleTunerInputAudio, which
 * asks welObject for a pitch. When one is reported, _process_frequency picks the target note,
 * updates the lock counter modeAct and the cents offset. It then runs _process_modeActivityChecker
 * and _handleTunerActivityChecker in that order, so inNote is current before the smoothed cents,
 * the in-tune counter and the trail ring buffer are refreshed. setModeFollowNormalChromatic resets
 * the shared mode fields together, and setTuning calls it after replacing the note tables; static
 * helpers convert between frequency, MIDI-style note numbers and note names.
 */
using UnityEngine;

namespace Drasaren.WelEvaluator
{
    public class Tuner
    {
        /// <summary>
        /// Value -1 used by currMode, lastStringId and nextMode to mean no string is selected; the
        /// tuner then follows whichever target note is nearest.
        /// </summary>
        public const int TUNER_MODE_NORMAL_CHROMATIC = -1;

        /// <summary>
        /// Weight of the newest pitch in the Hz moving average of _handleTuningMode; the remaining
        /// 0.75 is written there as a literal.
        /// </summary>
        private const float ADAPT_TIME_COEFF = 0.25f;
        /// <summary>
        /// Clamp range for modeAct is 0 to 17. Below 2 the tuner leaves the note and above 4 it
        /// enters it, so values 2 to 4 keep the previous inNote.
        /// </summary>
        private const int   MIN_SAMPLES_FOR_MODE_ACTIVITY = 0;
        private const int   MAX_SAMPLES_FOR_MODE_ACTIVITY = 17;
        private const int   MIN_SAMPLES_FOR_MODE_ACTIVITY_FOR_ANALYSIS = 2;
        private const int   MIN_SAMPLES_FOR_OFFSET_CALC = 4;
        /// <summary>
        /// Used as the 0.5 blend factor for centsSmoothed in _handleTunerActivityChecker, so each
        /// update moves halfway to the new offset.
        /// </summary>
        private const float HIGH_QUALITY_NOTE_THRESHOLD_VALUE = 0.5f;
        /// <summary>
        /// Starting and reset value of noteSensitivity, which otherwise holds the largest
        /// aperiodicity seen.
        /// </summary>
        private const float HIGH_QUALITY_NOTE_THRESHOLD_VALUE_MODE = 0.08f;
        private const float HIGH_QUALITY_NOTE_THRESHOLD_VALUE_FOR_HIGHER_NOTES = 0.1f;

        /// <summary>
        /// Ceiling of the in-tune counter; getSensitivityRatio divides by it, so the ratio runs
        /// from 0 to 1 in steps of 1/16.
        /// </summary>
        private int   minSamplesToDetectHumanSensitivity = 16;
        private float basePitch = 440f;

        /// <summary>
        /// Ring of the last 20 gaps between smoothed and raw cents; _init zeroes the values but
        /// leaves the write index where it was.
        /// </summary>
        private float[] lastYesSamples = new float[20];
        private int     lastYesSamplesWriteIndex = 0;
        private int     lastYesSamplesWriteIndex_humanSensitvity = 0;
        private int     lastActiveModeId = 0;
        private float   noteSensitivity = HIGH_QUALITY_NOTE_THRESHOLD_VALUE_MODE;

        /// <summary>
        /// Multiplying a natural log by LOG_TWO_COEFF gives a base-2 log, used for the cents and
        /// semitone conversions.
        /// </summary>
        public static readonly float LN_TWO = Mathf.Log( 2f );
        public static readonly float LOG_TWO_COEFF = 1f / LN_TWO;

        /// <summary>
        /// Each table holds twelve names indexed by semitone from C (0) to B (11); the name lookups
        /// pick a table by convention and by sharps or flats.
        /// </summary>
        public static readonly string [] tuningNoteNameNotation_Common      = { "C", "C#", "D", "Eb", "E",  "F",  "F#", "G", "Ab", "A", "Bb", "B" };
        public static readonly string [] tuningNoteNameNotation_Flats       = { "C", "Db", "D", "Eb", "E",  "F",  "Gb", "G", "Ab", "A", "Bb", "B" };
        public static readonly string [] tuningNoteNameNotation_Sharps      = { "C", "C#", "D", "D#", "E",  "F",  "F#", "G", "G#", "A", "A#", "B" };
        public static readonly string [] tuningNoteNameNotation_English     = { "C", "D♭", "D", "E♭", "E",  "F",  "G♭", "G", "A♭", "A", "B♭", "B" };
        public static readonly string [] tuningNoteNameNotation_German      = { "C", "C#", "D", "D#", "E",  "F",  "F#", "G", "G#", "A", "A#", "H" };
        public static readonly string [] tuningNoteNameNotation_GermanAlt   = { "C", "D♭", "D", "E♭", "E",  "F",  "G♭", "G", "A♭", "A", "B", "H" };
        public static readonly string [] tuningNoteNameNotation_NeoLatin    = { "Do", "Do#", "Re", "Re#", "Mi", "Fa", "Fa#", "Sol", "Sol#", "La", "La#", "Si" };
        public static readonly string [] tuningNoteNameNotation_NeoLatinAlt = { "Do", "Re♭", "Re", "Mi♭", "Mi", "Fa", "Sol♭", "Sol", "La♭", "La", "Si♭", "Si" };
        public static readonly string [] tuningNoteNameNotation_Japanese    = { "ハ", "嬰ハ", "ニ", "嬰ニ", "ホ", "ヘ", "嬰ヘ", "ト", "嬰ト", "イ", "嬰イ", "ロ" };
        public static readonly string [] tuningNoteNameNotation_JapaneseAlt = { "ハ", "変ニ", "ニ", "変ホ", "ホ", "ヘ", "変ト", "ト", "変イ", "イ", "変ロ", "ロ" };
        public static readonly string [] tuningNoteNameNotation_Korean      = { "도", "도샵", "레", "레샵", "미", "파", "파샵", "솔", "솔샵", "라", "라샵", "시" };
        public static readonly string [] tuningNoteNameNotation_KoreanAlt   = { "도", "레플랫", "레", "미플랫", "미", "파", "솔플랫", "솔", "라플랫", "라", "시플랫", "시" };
        public static readonly string [] tuningNoteNameNotation_JapaneseRomanji_RF      = { "Ha", "Ei-Ha", "Ni", "Ei-ni", "Ho", "He", "Ei-he", "To", "Ei-to", "I", "Ei-i", "Ro" };
        public static readonly string [] tuningNoteNameNotation_JapaneseRomanji_Hepburn = { "Ha", "Hen-ni", "Ni", "Hen-ho", "Ho", "He", "Hen-to", "To", "Hen-i", "I", "Hen-ro", "Ro" };
        public static readonly string [] tuningNoteNameNotation_KoreanRomanji = { "To", "To#", "Re", "Re#", "Mi", "Pa", "Pa#", "So", "So#", "Ra", "Ra#", "Shi" };
        public static readonly string [] tuningNoteNameNotation_KoreanRomanji_using_Flats = { "To", "Re♭", "Re", "Mi♭", "Mi", "Pa", "So♭", "So", "Ra ♭", "Ra", "Shi♭", "Shi" };
        public static readonly string [] tuningNoteNameNotation_Russian    = { "До", "До#", "Ре", "Ре#", "Ми", "Фа", "Фа#", "Соль", "Соль#", "Ля", "Ля#", "Си" };
        public static readonly string [] tuningNoteNameNotation_Russian_alt = { "До", "Ре♭", "Ре", "Ми♭", "Ми", "Фа", "Соль♭", "Соль", "Ля♭", "Ля", "Си♭", "Си" };
        public static readonly string [] tuningNoteNameNotation_French     = { "Ut", "Ut#", "Re", "Re#", "Mi", "Fa", "Fa#", "Sol", "Sol#", "La", "La#", "Si" };
        public static readonly string [] tuningNoteNameNotation_FrenchAlt  = { "Ut", "Re♭", "Re", "Mi♭", "Mi", "Fa", "Sol♭", "Sol", "La♭", "La", "Si♭", "Si" };

        /// <summary>
        /// Default targets, ascending in Hz, with name and octave at the same index in the two
        /// arrays below; lookups into names and octaves use indices counted from this array, so all
        /// three must have the same length.
        /// </summary>
        private float[] tuningNoteFrequencies = { 82.4069f, 110f, 146.8324f, 195.9977f, 246.9417f, 329.6276f };

        private string[] tuningNoteNames = { "E", "A", "D", "G", "B", "E" };
        private int[] tuningNoteOctave = { 2, 2, 3, 3, 3, 4 };

        /// <summary>
        /// currMode is a string fixed by setModeFollowNormalChromatic, or -1 to follow any string;
        /// lastStringId is the string currently locked onto; nextMode is a different string
        /// suggested while currMode is fixed.
        /// </summary>
        private int currMode = TUNER_MODE_NORMAL_CHROMATIC;
        private int lastStringId = TUNER_MODE_NORMAL_CHROMATIC;
        private int nextMode = TUNER_MODE_NORMAL_CHROMATIC;

        /// <summary>
        /// centsLinear is the offset from the target in cents taken from the Hz average,
        /// centsSmoothed a further smoothed copy, and modeAct the lock counter that drives inNote.
        /// </summary>
        private bool  inNote = false;
        private float centsLinear = 0f;
        private float centsSmoothed = 0f;
        private int   modeAct = 0;
        /// <summary>
        /// The first pitch after construction is compared with 0, giving a relative jump near 1, so
        /// it never counts as steady.
        /// </summary>
        private float previousPitch = 0f;

        public Tuner()
        {
            _init();
        }

        public int getActiveModeId()
        {
            // Reports the locked string only while inNote holds; during lock-on or after the note
            // is lost it reports -1, even if lastStringId already holds a string.
            if( inNote ) return lastStringId;
            else return TUNER_MODE_NORMAL_CHROMATIC;
        }

        public bool isInNote()
        {
            return inNote;
        }
        public float getCentsLinear()
        {
            return centsLinear;
        }
        public int getCurrMode()
        {
            return currMode;
        }

        /// <summary>
        /// A valid id (-1 or an index into the current table) resets the lock state; an invalid id
        /// only logs a warning, though _init below still clears the cents history. For a string
        /// index the Hz average is seeded with that string's frequency instead of 0, so the first
        /// offsets start near the target instead of far below it.
        /// </summary>
        public void setModeFollowNormalChromatic( int modeId )
        {
            if( modeId == TUNER_MODE_NORMAL_CHROMATIC
                || (modeId >= 0 && modeId < getTuningNoteCount()) ) {
                currMode = modeId;
                modeAct = 0;
                smoothedFrequencyForTuningMode = 0f;
                lastStringId = modeId;
                inNote = false;
            } else {
                Debug.LogWarning( "TUNER MODE " + modeId + " NOT SUPPORTED" );
            }
            if( modeId >= 0 && modeId < getTuningNoteCount() ) {
                smoothedFrequencyForTuningMode = tuningNoteFrequencies[modeId];
            }
            _init();
        }

        /// <summary>
        /// Clears the lock counter and leaves the note without touching currMode or lastStringId,
        /// so modeAct must build up again from 0.
        /// </summary>
        public void setModeTune()
        {
            modeAct = 0;
            inNote = false;
            _init();
        }

        /// <summary>
        /// Source of pitch and aperiodicity; if it is not set, every audio block is logged as an
        /// error and dropped.
        /// </summary>
        public WelEvaluator welObject;

        /// <summary>
        /// AddTunerSamples fills res, retPitch and retPeakiness; only when res is true does the
        /// block reach note tracking, so blocks without a result change no tuner state.
        /// </summary>
        public void handleTunerInputAudio( float [] inSamples, int inNumSamples, int inNumChannels, double inDspTime ) {
            if( inNumChannels != 1 ) {
                Debug.LogError( "Error in handleTunerInputAudio: numChannels != 1. TODO: implement handling this." );
            }

            bool res = false;
            float retPitch;
            float retPeakiness;
            if( welObject != null ) {
                welObject.AddTunerSamples( inSamples, inNumSamples, out res, out retPitch, out retPeakiness );
            } else {
                Debug.LogError( "Error in handleTunerInputAudio: welObject == null." );
                return;
            }

            if( !res ) {
                return;
            }

            _process_frequency( retPitch, retPeakiness );
        }

        //************ TUNER LOGIC BELOW *****************************

        public float[] tunerTrailPoints = new float[ 32 * 2 ];
        /// <summary>
        /// The 64-float trail above is a ring buffer: WriteIdx is the next slot and wraps to 0,
        /// Count grows to 64 and then stays there. Frames outside a note write -10000, far from the
        /// values written in a note, e.g. 0.2 for 20 cents sharp.
        /// </summary>
        public int     tunerTrailPointsWriteIdx = 0;
        public int     tunerTrailPointsCount = 0;

        /// <summary>
        /// Clears only the smoothing history and the in-tune counter; modeAct, lastStringId and
        /// inNote are left as they are.
        /// </summary>
        private void _init()
        {
            int len = lastYesSamples.Length;
            for( int i = 0; i < len; i++ ) lastYesSamples[ i ] = 0f;
            centsSmoothed = 0f;
            lastYesSamplesWriteIndex_humanSensitvity = 0;
        }

        public int getLastYesSamples()
        {
            return lastYesSamplesWriteIndex_humanSensitvity;
        }

        /// <summary>
        /// E.g. a counter of 8 gives 8/16 = 0.5.
        /// </summary>
        public float getSensitivityRatio()
        {
            return ((float)lastYesSamplesWriteIndex_humanSensitvity) / ((float)minSamplesToDetectHumanSensitivity);
        }

        /// <summary>
        /// Out of a note, resets the history on every frame and writes a gap marker to the trail.
        /// In a note, it records the gap between smoothed and raw cents, updates centsSmoothed, the
        /// in-tune counter and the log-scaled deflection, then appends the smoothed value to the
        /// trail.
        /// </summary>
        private void _handleTunerActivityChecker() {
            if( !isInNote() ) {
                _init();
                tunerTrailPoints[ tunerTrailPointsWriteIdx ] = -10000f;
                tunerTrailPointsWriteIdx ++;
                if( tunerTrailPointsCount < tunerTrailPoints.Length ) tunerTrailPointsCount ++;
                if( tunerTrailPointsWriteIdx >= tunerTrailPoints.Length ) tunerTrailPointsWriteIdx = 0;
                return;
            }

            // Comparing with lastActiveModeId means a switch from one string straight to another,
            // without leaving the note, still discards the old string's smoothing.
            if( lastActiveModeId != getActiveModeId() ) {
                _init();
                lastActiveModeId = getActiveModeId();
            }

            float targetOfs = getCentsLinear();

            lastYesSamples[ lastYesSamplesWriteIndex ] = Mathf.Abs( centsSmoothed - targetOfs );
            lastYesSamplesWriteIndex ++;
            if( lastYesSamplesWriteIndex >= lastYesSamples.Length ) lastYesSamplesWriteIndex = 0;

            float sum = 0f;
            for( int i = 0; i < lastYesSamples.Length; i ++ ) {
                sum += lastYesSamples[ i ];
            }

            float adaptTime = HIGH_QUALITY_NOTE_THRESHOLD_VALUE;
            // Halfway blend: from 0 with a steady 20-cent offset, centsSmoothed goes 10, 15, 17.5.
            centsSmoothed = (1f - adaptTime) * centsSmoothed + adaptTime * targetOfs;

            // Counts up while the smoothed offset is within ±7 cents and down otherwise, clamped
            // to 0..16, so a brief wobble lowers the ratio a step at a time instead of zeroing it.
            if( Mathf.Abs( centsSmoothed ) < 7f ) {
                lastYesSamplesWriteIndex_humanSensitvity ++;
                if( lastYesSamplesWriteIndex_humanSensitvity > minSamplesToDetectHumanSensitivity ) {
                    lastYesSamplesWriteIndex_humanSensitvity = minSamplesToDetectHumanSensitivity; //clip
                }
            } else {
                lastYesSamplesWriteIndex_humanSensitvity --;
                if( lastYesSamplesWriteIndex_humanSensitvity < 0 ) {
                    lastYesSamplesWriteIndex_humanSensitvity = 0; 
                }
            }

            // The expression equals log2(1 + |cents|/180): 0 cents give 0, 180 cents give 1 and 20
            // cents give about 0.15. It is clamped to 1 and then given the sign of centsSmoothed,
            // so flat readings come out negative.
            float scaleF = 180f;
            float scaleF2 = 180f;
            float scaleLog_denom = Mathf.Log( scaleF2 );
            humanReachedSensitivityRatioNormalized = (Mathf.Log( Mathf.Abs( centsSmoothed ) + scaleF2 ) - scaleLog_denom)
                                                /((Mathf.Log(     scaleF + scaleF2) - scaleLog_denom));

            humanReachedSensitivityRatioNormalized = Mathf.Clamp( humanReachedSensitivityRatioNormalized, 0f, 1f );
            humanReachedSensitivityRatioNormalized *= Mathf.Sign( centsSmoothed );

            // Stored in hundredths of the cents value, i.e. in semitones.
            tunerTrailPoints[ tunerTrailPointsWriteIdx ] = getSmoothedCents() * 0.01f;
            tunerTrailPointsWriteIdx ++;
            if( tunerTrailPointsCount < tunerTrailPoints.Length ) tunerTrailPointsCount ++;
            if( tunerTrailPointsWriteIdx >= tunerTrailPoints.Length ) tunerTrailPointsWriteIdx = 0;
        }

        public float getReachedSensitivityRatioNormalized()
        {
            return humanReachedSensitivityRatioNormalized;
        }

        public float getSmoothedCents()
        {
            return centsSmoothed;
        }

        //adapted freqMeter:
        private bool pitchToTunedNow = false;
        private float smoothedFrequencyForTuningMode = 0f;
        private float humanReachedSensitivityRatioNormalized = 0f;

        /// <summary>
        /// Called only on frames assigned to the locked string, and the average carries over
        /// between frames, so the seed set by setModeFollowNormalChromatic or by the adoption
        /// branch matters. Example: average 110, target 110, pitch 112 gives 110.5 Hz, about 7.85
        /// cents sharp.
        /// </summary>
        private void _handleTuningMode( float pitch, float noteFrequency ) {
            // 0.75 + ADAPT_TIME_COEFF (0.25) sum to 1, so this is a moving average of frequency in
            // Hz. Cents are then taken from the averaged frequency.
            smoothedFrequencyForTuningMode = 0.75f * smoothedFrequencyForTuningMode + ADAPT_TIME_COEFF * pitch;
            centsLinear = LogTwoBasedDecimalCentsPositive( smoothedFrequencyForTuningMode, noteFrequency );
        }

        /// <summary>
        /// Refreshed on every processed pitch in _process_frequency, independently of the lock
        /// state.
        /// </summary>
        public bool nowWithinTunablePitchRange() {
            return pitchToTunedNow;
        }

        /// <summary>
        /// While currMode fixes a string, returns another string that a steady pitch clearly
        /// belongs to; otherwise -1.
        /// </summary>
        public int getClosestNoteIndex()
        {
            return nextMode;
        }

        /// <summary>
        /// Nearest target by Hz distance, ties keeping the lower index: 100 Hz is 17.6 Hz from 82.4
        /// and 10 Hz from 110, so index 1.
        /// </summary>
        private void _process_frequency( float pitch, float peakiness ) {
            float distance = Mathf.Abs( tuningNoteFrequencies[ 0 ] - pitch );
            float minDistance = distance;
            int closestModeIndex = 0;
            for( int i = 1; i < getTuningNoteCount(); i ++ ) {
                distance = Mathf.Abs( tuningNoteFrequencies[ i ] - pitch );
                if( distance < minDistance ) {
                    closestModeIndex = i;
                    minDistance = distance;
                }
            }

            // noteSensitivity is the largest aperiodicity since its last reset, so currTolerance
            // never exceeds 1. With the reset value 0.08 and a reading of 0.05 the ratio is 0.625,
            // above the 0.1 limit (0.05 for indices above 3), so pitchToTunedNow becomes true.
            float yinVal = welObject.getCurrentPureYinAperiodicity();
            if( yinVal > noteSensitivity ) noteSensitivity = yinVal;
            float currTolerance = yinVal / noteSensitivity;

            float tolerance_max_ratio = 0.1f;
            if( closestModeIndex > 3 ) tolerance_max_ratio = tolerance_max_ratio * 0.5f;

            pitchToTunedNow = (currTolerance) > tolerance_max_ratio;

            // The +0.1 keeps a zero pitch from dividing by zero. 110 to 112 Hz gives 2/112.1,
            // about 0.018, and counts as steady; 110 to 120 Hz gives about 0.083 and does not.
            float relativePitchJump = Mathf.Abs( pitch - previousPitch ) / (pitch + 0.1f);
            previousPitch = pitch;
            bool pitchSteady = relativePitchJump < 0.06f;

            // With a fixed string the nearest note is kept only as a suggestion: nextMode is set
            // when the pitch is steady and more than 5 semitones from the fixed string, e.g. fixed
            // 110 Hz and 150 Hz played gives about 5.4 semitones, so nextMode is 2. Analysis then
            // continues against the fixed string.
            if( currMode >= 0 ) {
                distance = Mathf.Abs( tuningNoteFrequencies[ currMode ] - pitch );
                minDistance = distance;
                if( closestModeIndex != currMode
                        && pitchSteady // glide prevention
                        && 12 * LOG_TWO_COEFF
                            * Mathf.Abs( Mathf.Log( pitch + 0.01f ) - Mathf.Log( tuningNoteFrequencies[ currMode ] ) )
                            > 5.0f ) {
                    nextMode = closestModeIndex;
                } else {
                    nextMode = -1;
                }
                closestModeIndex = currMode;
            } else {
                nextMode = -1;
            }

            float noteFrequency = tuningNoteFrequencies[ closestModeIndex ];
            bool tempLastStringIdMatch = lastStringId == closestModeIndex;
            bool tempLastStringIdMatchAny = lastStringId != TUNER_MODE_NORMAL_CHROMATIC;

            // With a fixed string this flag equals pitchSteady, which is true inside the branch
            // below, so the adoption branch that assigns a new lastStringId runs only when
            // currMode is -1.
            if( currMode >= 0 ) tempLastStringIdMatchAny = pitchSteady;

            // A steady pitch at the locked string raises modeAct and updates the offset; at
            // another string it lowers modeAct and drops the lock once that falls below 2; with no
            // lock it adopts the nearest note, sets modeAct to 0 and seeds the average with the
            // target. An unsteady pitch or a pending nextMode lowers modeAct.
            if( pitchSteady && nextMode == -1 ) {
                if( tempLastStringIdMatch ) {
                    modeAct ++;
                    _handleTuningMode( pitch, noteFrequency );
                } else if( tempLastStringIdMatchAny ) {
                    modeAct --;
                    if( modeAct < MIN_SAMPLES_FOR_MODE_ACTIVITY_FOR_ANALYSIS ) {
                        lastStringId = TUNER_MODE_NORMAL_CHROMATIC;
                    }
                } else {
                    lastStringId = closestModeIndex;
                    noteSensitivity = HIGH_QUALITY_NOTE_THRESHOLD_VALUE_MODE;
                    modeAct = 0;
                    smoothedFrequencyForTuningMode = noteFrequency;
                    _handleTuningMode( pitch, noteFrequency );
                }
            } else {
                modeAct--;
            }

            // This order matters: the lock checker sets inNote, which the activity checker reads
            // in the same call.
            _process_modeActivityChecker();
            _handleTunerActivityChecker();
        }

        /// <summary>
        /// After a fresh adoption (modeAct 0), five more steady frames on that note reach 5 and set
        /// inNote; leaving needs modeAct below 2, which also resets noteSensitivity.
        /// </summary>
        private void _process_modeActivityChecker() {
            modeAct = Mathf.Clamp( modeAct, MIN_SAMPLES_FOR_MODE_ACTIVITY, MAX_SAMPLES_FOR_MODE_ACTIVITY );
            if( modeAct < MIN_SAMPLES_FOR_MODE_ACTIVITY_FOR_ANALYSIS ) {
                inNote = false;
                noteSensitivity = HIGH_QUALITY_NOTE_THRESHOLD_VALUE_MODE;
            } else if( modeAct > MIN_SAMPLES_FOR_OFFSET_CALC ) {
                inNote = true;
            }
        }

        /// <summary>
        /// 1200 times log2 of the ratio, negative when freq is below baseFreq: 112 Hz against 110
        /// Hz gives about +31 cents.
        /// </summary>
        private float LogTwoBasedDecimalCentsPositive( float freq, float baseFreq ) {
            return 1200f * Mathf.Log( freq / baseFreq ) * LOG_TWO_COEFF;
        }

        /// <summary>
        /// The index is not checked and must lie within the current names table.
        /// </summary>
        public string getCurrentTuningNoteName( int nameIndex )
        {
            return tuningNoteNames[ nameIndex ];
        }

        public string[] getTuningNoteNames()
        {
            // Returns the stored array itself, so changes made through it alter the tuner's names.
            return tuningNoteNames;
        }

        public int getCurrentTuningNoteOctave( int ofs )
        {
            return tuningNoteOctave[ ofs ];
        }

        public float getCurrentTuningNoteFrequency( int ofs )
        {
            return tuningNoteFrequencies[ ofs ];
        }

        public int getTuningNoteCount()
        {
            return tuningNoteFrequencies.Length;
        }

        /// <summary>
        /// Stores the caller's arrays by reference, keeps the previous octave table, then switches
        /// to follow mode with currMode -1.
        /// </summary>
        public void setTuning( float [] inFrequencies, string[] inNames )
        {
            if( inFrequencies.Length != inNames.Length) {
                Debug.LogError( "Given tuning notes frequencies and note names lengths must match!" );
            }
            tuningNoteFrequencies = inFrequencies;
            tuningNoteNames = inNames;
            setModeFollowNormalChromatic( TUNER_MODE_NORMAL_CHROMATIC );
        }

        /// <summary>
        /// Also replaces the octave table; all three arrays are compared in length.
        /// </summary>
        public void setTuning( float [] inFrequencies, string[] inNames, int[] inOct )
        {
            if( inFrequencies.Length != inNames.Length
                || inFrequencies.Length != inOct.Length) {
                Debug.LogError( "Given tuning notes frequencies and note names lengths must match!" );
            }
            tuningNoteFrequencies = inFrequencies;
            tuningNoteNames = inNames;
            tuningNoteOctave = inOct;
            setModeFollowNormalChromatic( TUNER_MODE_NORMAL_CHROMATIC );
        }

        /// <summary>
        /// MIDI-style numbering with note 69 at basePitch: 69 gives 440 Hz, 81 gives 880 Hz, 57
        /// gives 220 Hz. semitonesAtoAFromFrequency is the inverse, so 220 Hz gives 57.
        /// </summary>
        public float frequencyFromSemitonesAtoA(float y){
            return basePitch * Mathf.Pow( 2, (y - 69f) / 12f);
        }
        public float semitonesAtoAFromFrequency(float x) {
            return 12f * Mathf.Log(x / basePitch) * LOG_TWO_COEFF + 69f;
        }

        /// <summary>
        /// Reads the Common table, which mixes C# and F# with Eb, Ab and Bb. noteIndex must not be
        /// negative, since % keeps the sign and a negative remainder is not a valid index.
        /// </summary>
        public static string getNoteNameForNoteIdx_flats( int noteIndex ) {
            int noteIndexMod = noteIndex % 12;
            return tuningNoteNameNotation_Common[ noteIndexMod ];
        }

        public static string getNoteNameForNoteIdx( int noteIndex, bool useSharps = true ) {
            int noteIndexMod = noteIndex % 12;
            if( useSharps ) return tuningNoteNameNotation_Sharps[ noteIndexMod ];
            return tuningNoteNameNotation_Flats[ noteIndexMod ];
        }

        public enum Convention {
            English = 0,
            German = 1,
            NeoLatin = 2,
            Japanese = 3,
            Korean = 4,
            Russian = 5,
            French = 6,
            JapaneseRomanji = 7,
            KoreanRomanji = 8,
        };

        /// <summary>
        /// Picks the table by convention and by sharps or flats; an enum value outside the listed
        /// ones falls back to the plain sharp or flat table. With flats, English uses the ♭ table
        /// and German the table where index 10 is B and 11 is H.
        /// </summary>
        public static string getNoteNameForNoteIdx( int noteIndex,
                Convention convention = Convention.English, bool useSharps = true ) {
            int noteIndexMod = noteIndex % 12;
            if( useSharps ) {
                switch( convention ) {
                    case Convention.English:         return tuningNoteNameNotation_Sharps[ noteIndexMod ];
                    case Convention.German:          return tuningNoteNameNotation_German[ noteIndexMod ];
                    case Convention.Japanese:        return tuningNoteNameNotation_Japanese[ noteIndexMod ];
                    case Convention.JapaneseRomanji: return tuningNoteNameNotation_JapaneseRomanji_RF[ noteIndexMod ];
                    case Convention.NeoLatin:        return tuningNoteNameNotation_NeoLatin[ noteIndexMod ];
                    case Convention.Korean:          return tuningNoteNameNotation_Korean[ noteIndexMod ];
                    case Convention.KoreanRomanji:   return tuningNoteNameNotation_KoreanRomanji[ noteIndexMod ];
                    case Convention.Russian:         return tuningNoteNameNotation_Russian[ noteIndexMod ];
                    case Convention.French:          return tuningNoteNameNotation_French[ noteIndexMod ];
                    default: return tuningNoteNameNotation_Sharps[ noteIndexMod ];
                }
            } else {
                switch( convention ) {
                    case Convention.English:         return tuningNoteNameNotation_English[ noteIndexMod ];
                    case Convention.German:          return tuningNoteNameNotation_GermanAlt[ noteIndexMod ];
                    case Convention.Japanese:        return tuningNoteNameNotation_JapaneseAlt[ noteIndexMod ];
                    case Convention.JapaneseRomanji: return tuningNoteNameNotation_JapaneseRomanji_Hepburn[ noteIndexMod ];
                    case Convention.NeoLatin:        return tuningNoteNameNotation_NeoLatinAlt[ noteIndexMod ];
                    case Convention.Korean:          return tuningNoteNameNotation_KoreanAlt[ noteIndexMod ];
                    case Convention.KoreanRomanji:   return tuningNoteNameNotation_KoreanRomanji_using_Flats[ noteIndexMod ];
                    case Convention.Russian:         return tuningNoteNameNotation_Russian_alt[ noteIndexMod ];
                    case Convention.French:          return tuningNoteNameNotation_FrenchAlt[ noteIndexMod ];
                    default: return tuningNoteNameNotation_Flats[ noteIndexMod ];
                }
            }
        }

        /// <summary>
        /// Octave numbering that matches the MIDI-style note numbers above: 60 and 69 both give 4,
        /// 0 gives -1.
        /// </summary>
        public static int getOctave4ForNoteIdx( int noteIndex ) {
            return (noteIndex / 12) - 1;
        }

        //************************************
        // Various Wrapped Functions:
        //

        public void setModeFollowNormalChromatic_Wrapper( int modeId ) {
            // Each wrapper from here on passes its arguments unchanged to the method named without
            // the suffix and adds no checks or state of its own.
            setModeFollowNormalChromatic( modeId );
        }
        public void setModeTune_Wrapper() {
            setModeTune();
        }

        void _init_Wrapper() {
            _init();
        }
        void _handleTunerActivityChecker_Wrapper() {
            _handleTunerActivityChecker();
        }
        void _handleTuningMode_Wrapper( float pitch, float noteFrequency ) {
            _handleTuningMode( pitch, noteFrequency );
        }
        void _process_frequency_Wrapper( float pitch, float peakiness ) {
            _process_frequency( pitch, peakiness );
        }
        void _process_modeActivityChecker_Wrapper() {
            _process_modeActivityChecker();
        }
        public string getCurrentTuningNoteName_Wrapper( int nameIndex )
        {
            return this.getCurrentTuningNoteName( nameIndex );
        }
        public string[] getTuningNoteNames_Wrapper()
        {
            return this.getTuningNoteNames();
        }
        public void setTuning_Wrapper( float [] inFrequencies, string[] inNames )
        {
            this.setTuning( inFrequencies, inNames );
        }
        public void setTuning_Wrapper( float [] inFrequencies, string[] inNames, int[] inOct )
        {
            this.setTuning( inFrequencies, inNames, inOct );
        }
        
        public static string getNoteNameForNoteIdx_flats_Wrapper( int noteIndex ) {
            return Tuner.getNoteNameForNoteIdx_flats( noteIndex );
        }
        public static string getNoteNameForNoteIdx_Wrapper( int noteIndex, bool useSharps = true ) {
            return Tuner.getNoteNameForNoteIdx( noteIndex, useSharps );
        }
        public static string getNoteNameForNoteIdx_Wrapper( int noteIndex,
                Convention convention = Convention.English, bool useSharps = true ) {
            return Tuner.getNoteNameForNoteIdx( noteIndex, convention, useSharps );
        }
    }
}

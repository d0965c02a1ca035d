/*
 * Singleton wrapper over the Tuner obtained from DrasarenDSP's audio processor, exposing note,
 * tuning and pitch queries. Update keeps requesting the tuner until one is returned. Every other
 * method except GetTuningNoteName dereferences tunerObject, so they need it to be set;
 * isTunerObjectNull reports whether it is.
 */
using Drasaren.WelEvaluator;

public class MicrophoneHandler : SingletonBehaviour<MicrophoneHandler> {

	bool once;
	
	void Awake () {
		RegisterSingleton ();		
	}

	void OnDestroy () {
		UnregisterSingleton ();
	}

	Tuner tunerObject;

	void Update(){
		// Retried every frame until the processor returns a tuner. Once set, it is never replaced.
		if(tunerObject == null)
			tunerObject = DrasarenDSP.Instance.GetAudioProcessor().GetTuner();
	}

	public bool isTunerObjectNull(){
		return tunerObject == null;
	}
	
	/// <summary>
	/// Requires tunerObject to be set already.
	/// </summary>
	public bool isWelObjectNull(){
		return tunerObject.welObject == null;
	}

	public void SetMode(int mode){
		tunerObject.setModeFollowNormalChromatic (mode);
	}

	/// <summary>
	/// Uses a static Tuner lookup, so it works before the tuner is found. The naming convention
	/// comes from GuitarTunaSettings.
	/// </summary>
	public string GetTuningNoteName(int index, bool sharp){
		return Tuner.getNoteNameForNoteIdx (index, 
		             GuitarTunaSettings.Instance.conventionLanguage, 
		             sharp);
	}

	public int GetTuningNoteOctave(int index){
		return tunerObject.getCurrentTuningNoteOctave (index);
	}

	public int CurrentNote(){
		return tunerObject.getActiveModeId ();
	}
	
	public int GetNumberOfTuningNotes(){
		return tunerObject.getTuningNoteCount ();
	}
	public int GetPossibleWrongStringId(){
		return tunerObject.getClosestNoteIndex ();
	}

	public bool CanTunerHearANote(){
		return tunerObject.nowWithinTunablePitchRange ();
	}

	public bool NotePresent(){
		return  tunerObject.isInNote();
	}

	public void ResetNotePresenceAndCounters(){
		tunerObject.setModeTune();
	}

	/// <summary>
	/// Write position in the tuner's trail buffer. TuningOutputsLength and TuningOutputs(i) give
	/// the buffer's length and entries.
	/// </summary>
	public int CurrentTuningOutputId(){
		return tunerObject.tunerTrailPointsWriteIdx;
	}

	public int TuningOutputsLength(){
		return tunerObject.tunerTrailPoints.Length;
	}

	public float GetInTuneRatio(){
		return tunerObject.getSensitivityRatio();
	}

	public float TuningOutputs(int i){
		return tunerObject.tunerTrailPoints[i];
	}

	public float FrequencyDifference(){
		return tunerObject.getCentsLinear();
	}

	/// <summary>
	/// Passes through to the tuner's conversion from a frequency to a semitone count measured from
	/// A. MidiNoteToHz uses the reverse conversion.
	/// </summary>
	public float HzToMidiNote(float freq){
		return tunerObject.semitonesAtoAFromFrequency(freq);
	}
	
	public float MidiNoteToHz(int MidiNote){
		return tunerObject.frequencyFromSemitonesAtoA(MidiNote);
	}

	public void SetTuningNotes(float[] TuningNotesValues, string[] tuningNotesNames, int[] octave){
		tunerObject.setTuning (TuningNotesValues, tuningNotesNames, octave);
	}

	public float GetTuningNoteReferenceFrequency(int index){
		return tunerObject.getCurrentTuningNoteFrequency (index);
	}

	/// <summary>
	/// Forwards to welObject, which must be non-null; isWelObjectNull checks this.
	/// </summary>
	public void SetTuningMinAndMaxNote(int min, int max){
		tunerObject.welObject.SetTunerNoteRange (min, max);
	}

	public WelEvaluator WelObject(){
		return tunerObject.welObject;
	}
   
}

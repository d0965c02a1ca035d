using Drasaren.WelEvaluator;

/// <summary>
/// Thin wrapper around the tuner object. Every method except isTunerObjectNull needs that object to
/// be non-null.
/// </summary>
public class MicrophoneHandler : SingletonBehaviour<MicrophoneHandler> {

	bool once;
	
	void Awake () {
		RegisterSingleton ();		
	}

	void OnDestroy () {
		UnregisterSingleton ();
	}

	AX tunerObject;

	void Update(){
		// Fetched again on each frame until it is available, so calls made before that throw
		// NullReferenceException.
		if(tunerObject == null)
			tunerObject = DrasarenDSP.q.D().E();
	}

	public bool isTunerObjectNull(){
		return tunerObject == null;
	}
	
	public bool isWelObjectNull(){
		// Check isTunerObjectNull first, because this also dereferences tunerObject.
		return tunerObject.aqz == null;
	}

	public void SetMode(int mode){
		tunerObject.D (mode);
	}

	public string GetTuningNoteName(int index, bool sharp){
		return AX.V (index, 
		             GuitarTunaSettings.Instance.conventionLanguage, 
		             sharp);
	}

	public int GetTuningNoteOctave(int index){
		return tunerObject.P (index);
	}

	public int CurrentNote(){
		return tunerObject.A ();
	}
	
	public int GetNumberOfTuningNotes(){
		return tunerObject.Q ();
	}
	public int GetPossibleWrongStringId(){
		return tunerObject.M ();
	}

	public bool CanTunerHearANote(){
		return tunerObject.L ();
	}

	public bool NotePresent(){
		return  tunerObject.B();
	}

	public void ResetNotePresenceAndCounters(){
		tunerObject.E();
	}

	public int CurrentTuningOutputId(){
		return tunerObject.aqw;
	}

	public int TuningOutputsLength(){
		return tunerObject.aqy.Length;
	}

	public float GetInTuneRatio(){
		return tunerObject.H();
	}

	public float TuningOutputs(int i){
		return tunerObject.aqy[i];
	}

	public float FrequencyDifference(){
		return tunerObject.C();
	}

	public float HzToMidiNote(float freq){
		return tunerObject.T(freq);
	}
	
	public float MidiNoteToHz(int MidiNote){
		return tunerObject.S(MidiNote);
	}

	public void SetTuningNotes(float[] TuningNotesValues, string[] tuningNotesNames, int[] octave){
		tunerObject.R (TuningNotesValues, tuningNotesNames, octave);
	}

	public float GetTuningNoteReferenceFrequency(int index){
		return tunerObject.Q (index);
	}

	public void SetTuningMinAndMaxNote(int min, int max){
		// Needs WelObject to be non-null as well.
		tunerObject.aqz.b (min, max);
	}

	public AY WelObject(){
		return tunerObject.aqz;
	}
   
}

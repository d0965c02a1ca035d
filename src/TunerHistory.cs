using UnityEngine;

// este script recibe el waveform del micrófono y lo pasa a Welevaluator,
// luego detecta si la nota quedó suficientemente cerca de los Cents indicados para considerarla afinada o no.
// Además detecta notas erroneas
// Crea una grafica verde o roja en el display del tuner según las características de la nota analizada
// Determina la cantidad de crecimiento de la barra de tuning en base a la frecuencia detectada por Welevaluator, y aplica sonido cuando certifica que es una nota válida
// Si certifica todas las cuerdas afinadas muestra la ventana del rate o congratz
public class TunerHistory : MonoBehaviour
{
    public delegate void TunerHistory_Callback();

    public static event TunerHistory_Callback OnAllStringsTuned;
    public static event TunerHistory_Callback OnTunerIsNotBusyToShowPopup;
    public static event TunerHistory_Callback OnOnceOneStringTuned;
    public static event TunerHistory_Callback OnDisableAutoButton;
    public static event TunerHistory_Callback OnEnableAutoButton;

    public int activeNote { get; set; }     //atributo de la clase con su get setter, hace referencia a el Tuner.GetActiveNote() que determina que nota es la mas clara en el micrófono
    public int notePressed { get; set; }    //atributo de la clase con su get setter, los valores indican los 12 tonos que se pueden reproducir al dar clic a las shapes de los instrumentos, -1 indica que no se da clic a niguna shape y está en modo "AutoMode" que solo interactua con ActiveNote
    private const float freqDiffSmoothing = 0.5f;
    public float soundPlayed { get; set; }  //atributo de la clase con su get setter, determina cuanto tiempo se reproduce un sonido
    public Drasaren.WelEvaluator.Tuner tunerObject { get; set; }  //analizador de la señal del micrófono
    public TuningsAndInstruments tuningsAndInstruments;    //referencia a el objeto en la Unity Class tuningsAndInstruments
    public TunerGUI tunerGUI;         //referencia a el objeto en la Unity Class tunerGUI
    public Material graphMaterial;    //referencia a el Material de la gráfica
    public UISprite historySize; //Size de el app
    public int prevActiveNote;   //por la memoria de la nota previa en caso de presionar una shape y no estar escuchando nada en el micrófono, además sirve como acomodador de colores
    int wrongNote;
    int wrongFrames = 0;
    bool sound;                        //lógica para que el audio se reinicie cada que detecta una nota correcta y con sonido
    public UITexture graphUITexture;  //parte de la gráfica verde/roja que se desplaza con la frecuencia
    public AudioSource audioSource;   //Archivo de audio que contiene instrucciones
    Texture2D tunerHistoryTex;        //creación de textura de la gráfica

    public bool[] stringsTuned;       //array de bools con una longitud de 12 representando las 12 shapes, indica si la shape ya está lista
    public bool allStringsTuned = false;    //bool que activa el rate o el congratz dependiendo de si el tutorial del tuner fue terminado

    //Logica para procesar la señal del micrófono
    Drasaren.Microphone.MicSignalFeeder micRecorder;     //referencia a el MicSignalFeeder MicSignalProcessor, previamente establecido dentro del jerakia de la escena
    Drasaren.MicrophoneOld.MicSignalFeederOld micRecorderOld;//referencia a el MicSignalFeeder MicSignalProcessorOld, previamente establecido dentro del jerakia de la escena, Solo si la API está por debajo de 4.1


    //Lógica para pintar la grafica
    int historyDrawLineId = 0;  //Lineas en Y por las que a además de %16 pintan la grafica vertical
    int gridLineCounter = 0;
    Color[] historyTextureBgLine;  //Lineas que pintan la grafica vertical
    Color[] historyTextureGridLine;

    //Detección de notas correctamente presionadas y reproducidas en el micrófono por frames
    int framesHearingNotes = 0;

    //Detección de notas incorrectamente presionadas o reproducidas en el micrófono por frames
    int framesHearingWrongNote = 0;

    //por frames si no escucha nada desactiva la letra en pantalla
    int framesNotHearingAnything = 0;

    //Variables de configuración para la grafica
    [SerializeField]
    Color gridColor = new Color32(255, 255, 255, 30); //Color de las lineas blancas de la grafica
    [SerializeField]
    Color middleColor = new Color32(182, 39, 0, 200);          //Color de las lineas rojas de la grafica
    [SerializeField]
    Color bgColor = new Color32(137, 137, 137, 10);           //Color de las lineas grises de la grafica
    int tunerHistoryTexWidth = 256;                      //Tamaño de la grafica
    int tunerHistoryTexHeight = 128;
    int drawnHistoryPoint = -1;
    Vector2 historyTextureOffset = new Vector2(0f, 0f); //posición con la que le da efecto de caigada a la grafica // Breathing Room is when the note kinda fluctuates. we need two different breathing room. one when guitar tunning, other when guitar chord and also make it customizable
    float midiNotesToEachSide = 1.6f; //Barra que indica si estas por arriba o por abajo del cent exacto
    float pixelsInHistoryHorizontaly = 580f;
    int pixelsOffset = 1;
    float dividerForCents = 1f;
    int previousSetWrongStringId = -1;
    int previousWrongStringId = -1;
    bool once;

    //popups
    bool oncePopup;
    bool onceOneStringTuned;
    bool onceAllStringTuned;

    /// <summary>
    /// Runs before Start. Other scripts can then read activeNote and stringsTuned before the
    /// microphone is set up.
    /// </summary>
    void Awake()  //Al crear una instancia de la clase, Asigna un valor default a la propiedad de activeNOte y crea un array de bools cada uno con un valor default
    {
        activeNote = -1;
        stringsTuned = new bool[ 12 ];
        AutoButton.OnPressed_AutoButton += AutoButtonPressed;
    }

    void OnDestroy()
    {
        AutoButton.OnPressed_AutoButton -= AutoButtonPressed;
    }

    void AutoButtonPressed()
    {
        SetAutoMode( !tunerGUI.autoMode );
    }

    // A string pressed on the screen fixes the tuner on it; the AUTO button brings auto mode back.
    public void StringPressed( int stringId )
    {
        notePressed = stringId;
        SetAutoMode( false );
    }

    // Auto mode follows whichever string is heard (notePressed -1). Leaving it fixes the tuner on
    // the pressed string, else on the string heard last.
    public void SetAutoMode( bool auto )
    {
        tunerGUI.autoMode = auto;
        if ( auto )
            notePressed = -1;
        else if ( notePressed < 0 )
            notePressed = ( prevActiveNote >= 0 ) ? prevActiveNote : 0;

        if ( tunerObject != null )
            tunerObject.setModeFollowNormalChromatic( notePressed );

        if ( auto && OnEnableAutoButton != null )
            OnEnableAutoButton();
        else if ( !auto && OnDisableAutoButton != null )
            OnDisableAutoButton();
    }

    // Use this for initialization
    void Start()
    {
        CreateClearLine();
        // Linear colour space without mipmaps, so the single-pixel rows are not blurred by smaller
        // mip levels.
        tunerHistoryTex = new Texture2D( tunerHistoryTexWidth, tunerHistoryTexHeight, TextureFormat.ARGB32, false, true );
        graphMaterial.SetTexture( "_MainTex", tunerHistoryTex );
        // The background is filled before the first Apply, so the graph never shows uninitialised
        // pixels.
        ResetHistoryTex();
        tunerHistoryTex.Apply();
        SignalProcessingInitialization();  //Crea la barra roja, Asigna el mic a TunerAnalyzer, e inicia la lógica del mic
        SetAutoMode( tunerGUI.autoMode );
    }

    void FixedUpdate()  //Mantiene un update pasivo, que solo se llama cada frame calculado? (90 ms), Redibuja el historial de la grafica, y mantiene la lógica del mic
    {
        if ( !once ) // first time we enter here, do small adjustment on configuration
        {
            once = true;
            // Rescales the side range from the design width to the on-screen width. With a design
            // width of 580, a 580-wide sprite gives 290 * 1.6 / 580 = 0.8, and the needle's
            // half-travel becomes 290. The widget size is read here, in the first FixedUpdate, not
            // in Start.
            midiNotesToEachSide = (historySize.width * 0.5f * midiNotesToEachSide) / pixelsInHistoryHorizontaly;
            pixelsInHistoryHorizontaly = historySize.width * 0.5f;

            // The warning appears at most once, on the first fixed step, when setup left no tuner.
            if ( tunerObject == null )
            {
                WarningPopup.ShowWarningWindow(true,"Error","Mic can not start recording.");
            }
        }

        if ( tunerObject != null ) // when tunner is ready
        {
            activeNote = tunerObject.getActiveModeId(); //activeNote, acomoda la variable activeNote con la variable GetActiveNote de TunerAnalyzer, tiene las opciones de 0 a 12 (tunning simple 0 al 5 // tunning completo 6 al 11)

            // Wrong-string detection has to run before drawing, because drawing reads
            // previousSetWrongStringId.
            UpdateWrongStringDetection();
            LetsDrawHistory();
        }
    }

    void SignalProcessingInitialization()
    {
        GameObject go = null;
        // The Android version decides which feeder is tried first. The other one is the fallback.
        if ( AndroidVersionChecker.IsItHigherThen4_1() )
        {
            go = GameObject.Find( "MicSignalProcessor" );

            if ( go != null && go.activeSelf == true )
            {
                try
                {
                    micRecorder = go.AddComponent<Drasaren.Microphone.MicSignalFeeder>();
                    micRecorder.InitializeMicSignalFeeder();
                    tunerObject = new Drasaren.WelEvaluator.Tuner();
                    tunerObject.welObject = new Drasaren.WelEvaluator.WelEvaluator( micRecorder.GetSampleRate(), 0.1f, SingletonBehaviour<GUIStarterAndLoader>.Instance.scoreWeightOffset, SingletonBehaviour<GUIStarterAndLoader>.Instance.scoreWeightScale, false );
                    SignalSinkAdd();
                    if ( !micRecorder.IsMicrophoneActiveAndRecording() )
                        micRecorder.StartAudioSignalCapture();
                    tunerObject.setModeFollowNormalChromatic( Drasaren.WelEvaluator.Tuner.TUNER_MODE_NORMAL_CHROMATIC );
                    MicrophoneRecordingKicker mrk = go.AddComponent<MicrophoneRecordingKicker>();
                    mrk.mic = ( micRecorder );

                    // Checked after everything has been built, so a null anywhere sends control to
                    // the fallback branch.
                    if ( mrk == null || micRecorder == null || tunerObject == null || tunerObject.welObject == null )
                        throw new System.ArgumentNullException( "Mic null!" );

                    tunerObject.welObject.ClearExerciseEvents();
                    Debug.LogWarning( "Android : New mic start" );
                }
                catch ( System.Exception ex )
                {
                    Debug.LogWarning( "Android : New mic fail " + ex );
                    try
                    {
                        // Components added by the failed attempt are removed first, so only one
                        // feeder and one kicker stay on the object.
                        MicrophoneRecordingKicker mrk = go.GetComponent<MicrophoneRecordingKicker>();
                        if ( mrk != null )
                        {
                            Destroy( mrk );
                        }
                        Drasaren.Microphone.MicSignalFeeder feeder = go.GetComponent<Drasaren.Microphone.MicSignalFeeder>();
                        if ( feeder != null )
                        {
                            Destroy( feeder );
                        }
                        micRecorder = null;
                        micRecorderOld = go.AddComponent<Drasaren.MicrophoneOld.MicSignalFeederOld>();
                        micRecorderOld.InitializeMicSignalFeeder();
                        tunerObject = new Drasaren.WelEvaluator.Tuner();
                        tunerObject.welObject = new Drasaren.WelEvaluator.WelEvaluator( micRecorderOld.GetSampleRate(), 0.1f, SingletonBehaviour<GUIStarterAndLoader>.Instance.scoreWeightOffset, SingletonBehaviour<GUIStarterAndLoader>.Instance.scoreWeightScale, false );
                        // This path registers the sink directly, because SignalSinkAdd only
                        // handles the newer feeder.
                        micRecorderOld.AddAudioSignalSink( new Drasaren.MicrophoneOld.MicSignalFeederOld.AudioSignalSink( tunerObject.handleTunerInputAudio ), "TunerAnalyser" );
                        if ( !micRecorderOld.IsMicrophoneActiveAndRecording() )
                            micRecorderOld.StartAudioSignalCapture();
                        tunerObject.setModeFollowNormalChromatic( Drasaren.WelEvaluator.Tuner.TUNER_MODE_NORMAL_CHROMATIC );
                        MicrophoneRecordingKickerOld mrk2 = go.AddComponent<MicrophoneRecordingKickerOld>();
                        mrk2.mic = ( micRecorderOld );

                        if ( mrk2 == null || micRecorderOld == null || tunerObject == null || tunerObject.welObject == null )
                            throw new System.ArgumentNullException( "Mic null!" );

                        tunerObject.welObject.ClearExerciseEvents();
                        Debug.LogWarning( "Android : New mic fail, Old mic start" );
                    }
                    catch ( System.Exception ex3 )
                    {
                        Debug.LogWarning( "Android : New mic fail and Old mic fail " + ex3 );

                        Debug.LogWarning( "Android : New and Old mic fail, Bad start" );
                        // When both feeders fail, tunerObject can be left non-null from the last
                        // attempt.
                        WarningPopup.ShowWarningWindow( true, "Error - 0N", "Mic can not start recording." ); ;
                    }
                }
            }
            else
                Debug.LogWarning( "Android higher: Mic is null." );
        }
        else
        {
            go = GameObject.Find( "MicSignalProcessor" );

            if ( go != null && go.activeSelf == true )
            {
                try
                {
                    micRecorderOld = go.AddComponent<Drasaren.MicrophoneOld.MicSignalFeederOld>();
                    micRecorderOld.InitializeMicSignalFeeder();
                    tunerObject = new Drasaren.WelEvaluator.Tuner();
                    tunerObject.welObject = new Drasaren.WelEvaluator.WelEvaluator( micRecorderOld.GetSampleRate(), 0.1f, SingletonBehaviour<GUIStarterAndLoader>.Instance.scoreWeightOffset, SingletonBehaviour<GUIStarterAndLoader>.Instance.scoreWeightScale, false );
                    micRecorderOld.AddAudioSignalSink( new Drasaren.MicrophoneOld.MicSignalFeederOld.AudioSignalSink( tunerObject.handleTunerInputAudio ), "TunerAnalyser" ); 
                    if ( !micRecorderOld.IsMicrophoneActiveAndRecording() )
                        micRecorderOld.StartAudioSignalCapture();
                    tunerObject.setModeFollowNormalChromatic( Drasaren.WelEvaluator.Tuner.TUNER_MODE_NORMAL_CHROMATIC );
                    MicrophoneRecordingKickerOld mrk = go.AddComponent<MicrophoneRecordingKickerOld>();
                    mrk.mic = ( micRecorderOld );

                    if ( mrk == null || micRecorderOld == null || tunerObject == null || tunerObject.welObject == null )
                        throw new System.ArgumentNullException( "Mic null!" );

                    tunerObject.welObject.ClearExerciseEvents();
                    Debug.LogWarning( "Android : Old mic start" );
                }
                catch ( System.Exception ex )
                {
                    Debug.LogWarning( "Android : Old mic fail " + ex );
                    try
                    {
                        MicrophoneRecordingKickerOld mrk = go.GetComponent<MicrophoneRecordingKickerOld>();
                        if ( mrk != null )
                        {
                            Destroy( mrk );
                        }
                        Drasaren.MicrophoneOld.MicSignalFeederOld feeder = go.GetComponent<Drasaren.MicrophoneOld.MicSignalFeederOld>();
                        if ( feeder != null )
                        {
                            Destroy( feeder );
                        }
                        micRecorderOld = null;
                        micRecorder = go.AddComponent<Drasaren.Microphone.MicSignalFeeder>();
                        micRecorder.InitializeMicSignalFeeder();
                        tunerObject = new Drasaren.WelEvaluator.Tuner();
                        tunerObject.welObject = new Drasaren.WelEvaluator.WelEvaluator( micRecorder.GetSampleRate(), 0.1f, SingletonBehaviour<GUIStarterAndLoader>.Instance.scoreWeightOffset, SingletonBehaviour<GUIStarterAndLoader>.Instance.scoreWeightScale, false );
                        SignalSinkAdd();
                        if ( !micRecorder.IsMicrophoneActiveAndRecording() )
                            micRecorder.StartAudioSignalCapture();
                        tunerObject.setModeFollowNormalChromatic( Drasaren.WelEvaluator.Tuner.TUNER_MODE_NORMAL_CHROMATIC );
                        MicrophoneRecordingKicker mrk2 = go.AddComponent<MicrophoneRecordingKicker>();
                        mrk2.mic = ( micRecorder );

                        if ( mrk2 == null || micRecorder == null || tunerObject == null || tunerObject.welObject == null )
                            throw new System.ArgumentNullException( "Mic null!" );

                        tunerObject.welObject.ClearExerciseEvents();
                        Debug.LogWarning( "Android : Old mic fail, New mic start" );
                    }
                    catch ( System.Exception ex3 )
                    {
                        Debug.LogWarning( "Android : Old mic fail and New mic fail " + ex3 );

                        Debug.LogWarning( "Android : Old and New mic fail, Bad start" );
                        WarningPopup.ShowWarningWindow( true, "Error - 0O", "Mic can not start recording." ); ;
                    }
                }
            }
            else
                Debug.LogWarning( "Android Lower: Mic is null." );

        }
    }

    //Dibuja la textura verde/roja
    void ResetHistoryTex()
    {
        for ( int i = 0; i < tunerHistoryTexHeight; i++ )  //En base a el alto generado en CreateClearLine calcula si se va a dibujar uno que si sea GridLine (pintar las lineas verticales) y dibuja el fondo
        {
            // Every 16th row is a grid row. This matches the 16-step gridLineCounter used while
            // scrolling.
            bool gridLine = ( i % 16 == 0 );
            DrawGridLineBackground( i, gridLine );
        }
    }

    //Crea una linea con todos los tamaños radiales de la grafica como un arreglo de pixeles en el eje de las x
    //Se llama una sola vez en el Start, ahi se sostiene toda la calibración de tamaños de lineas y longitud (esta sync con  historyDrawingLineID)
    void CreateClearLine()
    {
        historyTextureBgLine = new Color[ tunerHistoryTexWidth ];
        historyTextureGridLine = new Color[ tunerHistoryTexWidth ];

        for ( int i = 0; i != historyTextureBgLine.Length; i++ )
        {
            historyTextureBgLine[ i ] = bgColor;
            historyTextureGridLine[ i ] = gridColor;
        }

        // On the 256-wide texture the centre column is 128 and the half range is 127 pixels.
        int middleColorPixel = historyTextureBgLine.Length / 2;
        int centerPixel = middleColorPixel;
        int halfBreathingRoom = centerPixel - pixelsOffset;
        // The outermost columns on both sides are black.
        historyTextureBgLine[ 0 ] = Color.black;
        historyTextureBgLine[ historyTextureBgLine.Length - 1 ] = Color.black;

        historyTextureGridLine[ 0 ] = Color.black;
        historyTextureGridLine[ historyTextureBgLine.Length - 1 ] = Color.black;

        float[] gridWidths = { 0.1f, 0.2f, 0.3f, 0.4f, 0.5f, 0.6f, 0.7f, 0.8f, 0.9f };
        for ( int i = 0; i < gridWidths.Length; i++ )             //Por cada iteración dentro del nuevo arreglo con tamaños relativos calcula que tanto mide cada linea
        {
            // Grid ticks sit at 10% steps of the half range on both sides. For example, 0.1 gives
            // 13 pixels, so there are ticks at 115 and 141.
            int gridLineShift = Mathf.RoundToInt( halfBreathingRoom * gridWidths[ i ] );
            historyTextureBgLine[ middleColorPixel + gridLineShift ] = gridColor;// dibuja una linea blanca a cada lado del centro
            historyTextureBgLine[ middleColorPixel - gridLineShift ] = gridColor;
            historyTextureGridLine[ middleColorPixel + gridLineShift ] = gridColor;
            historyTextureGridLine[ middleColorPixel - gridLineShift ] = gridColor;
        }

        historyTextureBgLine[ middleColorPixel ] = middleColor;                   //Si pinta la linea del medio color rojo en background, gridline y vertical
        historyTextureGridLine[ middleColorPixel ] = middleColor;

        // The centre marker is two pixels wide, columns 127 and 128, matching the two pixels drawn
        // per history point.
        historyTextureBgLine[ middleColorPixel - 1 ] = middleColor;                   //Si pinta la linea del medio color rojo en background, gridline y vertical
        historyTextureGridLine[ middleColorPixel - 1 ] = middleColor;
    }

    //Toma el arreglo y pinta una linea según el bool recibido de gridLine (pinta o blanco if GridLine o colorDeFondo if !GridLine)
    void DrawGridLineBackground( int pixelRowId, bool gridLine = false )
    {
        tunerHistoryTex.SetPixels( 0, pixelRowId, tunerHistoryTexWidth, 1, historyTextureBgLine );
        if ( gridLine )
        {
            tunerHistoryTex.SetPixels( 0, pixelRowId, tunerHistoryTexWidth, 1, historyTextureGridLine );
        }
        else
        {
            tunerHistoryTex.SetPixels( 0, pixelRowId, tunerHistoryTexWidth, 1, historyTextureBgLine );
        }
    }

    //Dibujar notas incorrectas en la gráfica
    bool IsWrongStringDetected()
    {
        // A wrong string only counts when a specific string was pressed. Auto mode (notePressed
        // -1) never shows one.
        if ( previousSetWrongStringId >= 0 && notePressed >= 0 ) //si la cuerda de la nota erronea es mayor o igual a 0 y la nota correcta es mayor o igual a 0, entonces si pinta el wrongstring
            return true;
        else
            return false;
    }
    //Dibujar notas incorrectas en la gráfica
    bool IsCurrentWrongStringHigherThanCurrentNote()
    {
        if ( !IsWrongStringDetected() )
        {
            return false;
        }

        if ( previousSetWrongStringId < 0 || previousSetWrongStringId > tuningsAndInstruments.HowManyStrings() || notePressed < 0 || notePressed > tuningsAndInstruments.HowManyStrings() )
        {
            framesHearingWrongNote = 0;
            return false;
        }

        // Compares target frequencies to pick which side the needle is pinned to.
        return tunerObject.getCurrentTuningNoteFrequency( previousSetWrongStringId ) > tunerObject.getCurrentTuningNoteFrequency( notePressed );
    }

    void UpdateWrongStringDetection()
    {
        int newWrongNote = tunerObject.getClosestNoteIndex();
        // Any change of the reported wrong id restarts the frame count.
        if ( newWrongNote != previousWrongStringId )
        {
            framesHearingWrongNote = 0;
        }
        else
            framesHearingWrongNote++;

        previousWrongStringId = newWrongNote;

        // A wrong string is accepted only after the same id has been reported for more than 15
        // consecutive frames, so brief misdetections are not drawn.
        if ( newWrongNote >= 0 && framesHearingWrongNote > 15 ) // si el valor es mayor o igual a 0 Y el ciclo es mayor a 15 entonces wrongString = wrongNote
        {
            previousSetWrongStringId = newWrongNote;
        }
        else if ( tunerObject.isInNote() && tunerObject.nowWithinTunablePitchRange() ) // si el valor es menor a 0 en steroides si esta mal y la frecuencia comprobada by ava es valida entonces wrongString es -1
        {
            previousSetWrongStringId = -1;
            framesHearingNotes++;
            framesNotHearingAnything = 0;
        }
        else if ( !tunerObject.isInNote() && !tunerObject.nowWithinTunablePitchRange() ) // si el valor es menor a 0 en steroides Y no certifica por magnitude or ava que la frecuencia es valida entonces reset.
        {
            previousSetWrongStringId = -1;
            framesNotHearingAnything++;
            framesHearingNotes = 0;
        }
    }

    //Dibujado de la lógica de la grafica
    void LetsDrawHistory()
    {
        // soundPlayed holds a Time.time deadline, and 0 means no deadline. Until the deadline
        // passes the tuner input is ignored, so the app's own played sound is not analysed as a
        // string.
        if ( soundPlayed != 0f )
        {
            if ( Time.time < soundPlayed )
            {
                if ( tunerObject != null )
                    tunerObject.setModeTune();
            }
            else
                soundPlayed = 0f;
        }

        float graphicXvalue = 0f;    //Pasa la barra mientras no certifique que está cerca del Cent, mientras tanto no se mueve la barra ni la textura

        int middleColorPixel = (int)( tunerHistoryTexWidth * 0.5f ); //halfWidthInNumPixels -> Toma el ancho de la textura y lo divide entre 2
        int centerPixel = middleColorPixel; //tunerHistoryTexCenter -> establece el centro de la textura
        int halfBreathingRoom = centerPixel - pixelsOffset;  //tunerHistoryTexBreathingRoom -> Los bordes dle frame
        // HistoryIndex is the next write slot, so the latest sample is one before it. Index 0
        // wraps to the last element.
        int historyIndex = ( tunerObject.tunerTrailPointsWriteIdx - 1 ); // iterador del historial de la textura
        if ( historyIndex < 0 )
        {
            // The history buffer is treated as a ring.
            historyIndex = tunerObject.tunerTrailPoints.Length - 1;
        }

        // Progress is clamped to 0..1 because it drives both bars directly.
        float barValue = Mathf.Clamp( tunerObject.getSensitivityRatio(), 0f, 1f); // se asena tal cual la clase TunerPython con la nueva logica por el software ava

        //Certifica que la nota es correcta y de ser asi, activa la barra y desactiva el bool sound, de lo contrario certifica que si está presionando la shape y de ser asi asigna sonidos y actualiza la barra con los valores correctos
        if ( barValue >= 0.95f && !sound )
        {
            if ( !onceOneStringTuned ) // if not once create once and Flurry
            {
                onceOneStringTuned = true;
                if ( OnOnceOneStringTuned != null )
                    OnOnceOneStringTuned();
            }

            // activeNote indexes both stringsTuned (length 12) and the button and peg arrays. It
            // must be 0..11 here. A value of -1 would throw.
            stringsTuned[ activeNote ] = true;
            tunerGUI.stringButtons[ activeNote ].Enable();
            sound = true;
            if ( !GuitarTunaSettings.Instance.muteSound )
            {
                audioSource.playOnAwake = false;
                audioSource.volume = 1f;
                audioSource.Play();

                tunerGUI.letterResize.Default();
                tunerGUI.letterResize.Animate();
                tunerGUI.letterDisplay.color = new Color32( 128, 201, 0, 255 );
            }
            tunerGUI.pegResizer[ activeNote ].Animate();
            tuningsAndInstruments.SameStringCompletedAndAnimate();

            if ( !allStringsTuned ) //Si allStringTunes = false
            {
                for ( int i = 0; i < stringsTuned.Length; i++ ) //revisa el arreglo de bools
                {
                    if ( !stringsTuned[ i ] ) //si alguno es falso, break -> vuelve al FixedUpdate()
                    {
                        break;
                    }
                    // This index is reached only when every earlier entry is true, because any
                    // false entry breaks the loop first. So allStringsTuned counts only the first
                    // HowManyStrings() entries.
                    if ( i == tuningsAndInstruments.HowManyStrings() - 1 ) // Si i es igual a 5 o 11 dependiendo de como esten seteados los instrumentos entonces allStringsTuned = true
                    {
                        allStringsTuned = true;
                        if ( !onceAllStringTuned ) // if not onceAllStringTuned create onceAllStringTuned and Flurry
                        {
                            onceAllStringTuned = true;
                            if ( OnAllStringsTuned != null )
                                OnAllStringsTuned();
                        }
                    }
                }
            }
        }
        else if ( barValue < 0.95f )
            sound = false;
        tunerGUI.barLeft.value = barValue;
        tunerGUI.barRight.value = barValue;

        if ( drawnHistoryPoint != historyIndex )  //si el arreglo es diferente a -1 de por si, repinta siempre que al texure le agregue breathingRoom
        {
            float breathingRoom = 0.222f;
            // The row that gets cleared runs ahead of the row being drawn. 128 * (1 - 0.222) =
            // 99.58, which rounds to 100. So with historyDrawLineId = 10 the cleared row is 10 -
            // 100 = -90, which wraps to 38. That wiped row is the part of the scrolling texture
            // not yet shown.
            int drawBreathingRoom = Mathf.RoundToInt( tunerHistoryTexHeight * ( 1f - breathingRoom ) );
            int drawHistoryPoint = ( historyDrawLineId - drawBreathingRoom );
            if ( drawHistoryPoint < 0 )
            {
                drawHistoryPoint = tunerHistoryTexHeight + drawHistoryPoint;
            }
            //pinta el fondo de gris
            bool gridLine = ( gridLineCounter == 0 );
            gridLineCounter++;
            DrawGridLineBackground( drawHistoryPoint, gridLine ); // Es el que pinta el historial de la textura que cada que se pinta en el eje de las x baja en la Y por historyDrawingLineId
            // The counter cycles 0..15, so each sixteenth drawn row is a grid row.
            if ( gridLineCounter == 16 )
            {
                gridLineCounter = 0;
            }

            drawnHistoryPoint = historyIndex;
            bool updateTuningBar = IsWrongStringDetected(); // if !IsWrongStringDetected() -> updateTuningBar = false // if IsWrongStringDetected() -> updateTuningBar = true
            
            // Values at or below -9990 mean the history slot has no pitch. The first second after
            // start is skipped too. A detected wrong string forces drawing even without a valid
            // sample.
            if ( ( tunerObject.tunerTrailPoints[ historyIndex ] > -9990f && Time.time > 1f ) || updateTuningBar )
            {
                if ( GuitarTunaSettings.Instance.proAccuracy )
                {
                    midiNotesToEachSide = 1.4f;
                    dividerForCents = 1f;
                }
                else
                {
                    midiNotesToEachSide = 2.2f;
                    dividerForCents = 0.1f;
                }

                float barPosition = Mathf.Clamp( tunerObject.tunerTrailPoints[ historyIndex ], -1f * midiNotesToEachSide, midiNotesToEachSide );
                if ( updateTuningBar ) // bar currentPosition ** if we update tunning bar...
                {
                    // A wrong string pins the needle and trace to the matching edge of the range.
                    barPosition = ( IsCurrentWrongStringHigherThanCurrentNote() ) ? ( midiNotesToEachSide ) : ( -1f * midiNotesToEachSide );
                }

                graphicXvalue = barPosition / midiNotesToEachSide * pixelsInHistoryHorizontaly;

                // A deviation of 0.4 or more is fully red and 0 is fully green. For example, 0.2
                // gives 0.5, which is halfway between the two colours.
                float colorBar = Mathf.Abs( barPosition ) * 2.5f;
                colorBar = Mathf.Clamp( colorBar, 0f, 1f );

                Color colorBarColor = Color.Lerp( new Color32( 128, 201, 0, 255 ), new Color32( 214, 41, 2, 255 ), colorBar );

                // Maps the clamped offset to a texture column around the centre. For example, 0.7
                // of a 1.4 side range gives 0.5 * 127 + 128 = 191.5, which rounds to 192. The
                // clamp keeps the index inside 0..255. The second pixel at offset - 1 can reach -1
                // when the offset is 0.
                int historyPixelOffset = Mathf.RoundToInt( barPosition / midiNotesToEachSide * halfBreathingRoom + middleColorPixel );
                historyPixelOffset = Mathf.Clamp( historyPixelOffset, 0, tunerHistoryTexWidth - 1 );
                int currentCents = (int)tunerObject.getSmoothedCents();
                //invertir los colores de la grafica
                tunerHistoryTex.SetPixel( historyPixelOffset, historyDrawLineId, colorBarColor );
                tunerHistoryTex.SetPixel( historyPixelOffset - 1, historyDrawLineId, colorBarColor );

                if ( updateTuningBar && notePressed >= 0 && previousSetWrongStringId >= 0 ) //Si hay una nota erronea, el notePressed no es -1 y previousSetWrongStringId no = a valor default -1.
                {
                    // Whole semitone distance between the pressed string and the detected wrong
                    // string. The int cast comes before the * 100, so the result is always a
                    // multiple of 100. The sign is negative when the wrong string is higher.
                    currentCents = -1 * (int)( tunerObject.semitonesAtoAFromFrequency( tunerObject.getCurrentTuningNoteFrequency( notePressed ) ) - tunerObject.semitonesAtoAFromFrequency( tunerObject.getCurrentTuningNoteFrequency( previousSetWrongStringId ) ) ) * 100;
                }

                if ( !GuitarTunaSettings.Instance.proAccuracy )
                {
                    // The ±7 cent window is shared by the beginner badge here and the direction
                    // arrows below.
                    if ( currentCents <= 7 && currentCents >= -7 )
                    {
                        tunerGUI.needleCents.gameObject.SetActive( false );
                        tunerGUI.beginerGO.SetActive( true );
                    }
                    else
                    {
                        tunerGUI.needleCents.gameObject.SetActive( true );
                        tunerGUI.beginerGO.SetActive( false );
                    }

                    if ( currentCents >= 0 )
                    {
                        // In beginner mode the shown value is scaled by 0.1 and pushed one step
                        // away from zero. For example, 25 cents gives (int)3.5 = 3 and shows "+3".
                        // -25 gives (int)-3.5 = -3 and shows "-3".
                        tunerGUI.needleCents.text = "+" + (int)( ( currentCents ) * dividerForCents + 1 );
                    }
                    else
                        tunerGUI.needleCents.text = string.Empty + (int)( ( currentCents ) * dividerForCents - 1 );
                }
                else
                {
                    tunerGUI.needleCents.gameObject.SetActive( true );
                    tunerGUI.beginerGO.SetActive( false );
                    if ( currentCents >= 0 )
                    {
                        tunerGUI.needleCents.text = "+" + ( currentCents );
                    }
                    else
                        tunerGUI.needleCents.text = string.Empty + ( currentCents );
                }

                tunerGUI.needleCentsBG.color = colorBarColor;
                if ( currentCents < -7 )
                {
                    tunerGUI.ActivateArrow( -1 );
                }
                else if ( currentCents > 7 )
                {
                    tunerGUI.ActivateArrow( 1 );
                }
                else
                {
                    tunerGUI.DisableArrow();
                }

                tunerGUI.ShowLetterOnDisplay( activeNote ); // showPingString
                prevActiveNote = activeNote;
            }
            else
            {
                graphicXvalue *= 0.8f;
                // The reset below runs once per silent spell, because it sets the background to
                // black and that colour is the guard.
                if ( tunerGUI.needleCentsBG.color != Color.black )
                {
                    // oncePopup allows at most one popup per instance. The popup is only shown
                    // once the sound has stopped after all strings were tuned.
                    if ( !oncePopup && allStringsTuned )
                    {
                        oncePopup = true;
                        if ( OnTunerIsNotBusyToShowPopup != null )
                            OnTunerIsNotBusyToShowPopup();
                    }

                    tunerGUI.letterResize.Default();
                    tunerGUI.letterDisplay.color = Color.white;
                    prevActiveNote = activeNote;
                    tunerGUI.needleCents.text = " ";
                    tunerGUI.needleCentsBG.color = Color.black;
                    tunerGUI.DisableArrow();
                    tunerGUI.beginerGO.SetActive( false );
                    // In auto mode silence clears the letter and the string highlights. Otherwise
                    // the last note's letter stays on the display.
                    if ( tunerGUI.autoMode )
                    {
                        tunerGUI.ShowLetterOnDisplay( -1 ); // showPingString
                        tuningsAndInstruments.DisableAllString();
                    }
                    else
                    {
                        tunerGUI.ShowLetterOnDisplay( activeNote ); // showPingString
                    }
                }
            }

            tunerGUI.needleTransform.localPosition = new Vector3( graphicXvalue, 2f, 0f );
            tunerHistoryTex.Apply();
            // Moves the texture window one row per drawn point, e.g. row 64 gives 0.222 + 64/128 =
            // 0.722. This must stay in step with the breathingRoom used for clearing above.
            historyTextureOffset.y = breathingRoom + (float)historyDrawLineId / (float)tunerHistoryTexHeight;
            graphUITexture.uvRect = new Rect( historyTextureOffset.x, historyTextureOffset.y * -1f + 0.163f, 1f, 1f );
            historyDrawLineId++;
            // Drawing wraps to row 0 after row 127, so the texture acts as a ring.
            if ( historyDrawLineId == tunerHistoryTexHeight )
            {
                historyDrawLineId = 0;
            }
        }
        else
        {
            // Between new history points the texture keeps scrolling at 0.092 UV per second, so
            // the graph does not stall. The next drawn point snaps it back to the row-based value.
            historyTextureOffset.y += Time.deltaTime * 0.092f;
            graphUITexture.uvRect = new Rect( historyTextureOffset.x, historyTextureOffset.y * -1f + 0.163f, 1f, 1f );
        }
    }

    /// <summary>
    /// Removes the sink only when one is registered. A new delegate over the same method is enough
    /// to match it for removal.
    /// </summary>
    public void SignalSinkRemove()
    {
        if ( micRecorder != null && tunerObject != null )
        {
            if ( micRecorder.GetAudioSignalSinkCount() > 0 )
            {
                micRecorder.RemoveAudioSignalSink( new Drasaren.Microphone.MicSignalFeeder.AudioSignalSink( tunerObject.handleTunerInputAudio ) );
            }
            else
                Debug.Log( "TunerHistory - Remove - GetAudioSignalSinkCount <= 0" );
        }
    }

    /// <summary>
    /// Adds the sink only when none is registered, so audio is never fed to the tuner twice.
    /// </summary>
    public void SignalSinkAdd()
    {
        if ( micRecorder != null && tunerObject != null )
        {
            if ( micRecorder.GetAudioSignalSinkCount() <= 0 )
            {
                micRecorder.AddAudioSignalSink( new Drasaren.Microphone.MicSignalFeeder.AudioSignalSink( tunerObject.handleTunerInputAudio ) );
            }
            else
                Debug.Log( "TunerHistory - Add - GetAudioSignalSinkCount > 0" );
        }
    }

    /// <summary>
    /// Only the newer feeder is restarted here. The older feeder is not touched.
    /// </summary>
    public void StartRecording()
    {
        if ( micRecorder != null && tunerObject != null && !micRecorder.IsMicrophoneActiveAndRecording() )
        {
            micRecorder.StartAudioSignalCapture();
        }
    }

    public void StopRecording()
    {
        if ( micRecorder != null && tunerObject != null && micRecorder.IsMicrophoneActiveAndRecording() )
        {
            // Close is used to stop capture. StartRecording restarts it through
            // StartAudioSignalCapture.
            micRecorder.Close();
        }
    }
}

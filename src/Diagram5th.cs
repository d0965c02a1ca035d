/*
 * Shows a chord as a quiz: ChangeDiagram puts up only the chord name and fret marker, blanks every
 * string and starts listening with the expected chord number. Update watches the time stored in
 * startNewChord, and five seconds later ShowDots reveals the X, O and dot markings as a hint.
 * Correct and Wrong clear that timer, so an answer cancels the pending hint. Hand mirrors the
 * layout on enable, and HighLightString and ChangeDiagram share the cached line height.
 */
using System.Collections;
using UnityEngine;
public class Diagram5th : MonoBehaviour, Diagrams.Diagram, Diagrams.GuitarSignal { public Diagrams.Chords presentChord { get; set; }
 public Diagrams diagrams;
 public UILabel chordName;
 public UILabel [] topLabels;
 public UISprite [] verticals;
 public Transform [] verticalsBG;
 public GameObject [] dotsGO;
 public GameObject fret; public UILabel fretNumber;
 public GameObject topBarFull; public GameObject topBarEmpty;
 private int verticalsInitialHeight = -1;
 private int presentChordNumber;
 /// <summary>
 /// -1 means no hint is pending; otherwise it holds the Time.time at which the current chord was
 /// put up.
 /// </summary>
 private float startNewChord = -1;
 private void Update() {
  if(startNewChord != -1) {
   // A chord shown at 12.0 s gets its dots on the first frame at or after 17.0 s; clearing the
   // timer first makes ShowDots run once per chord.
   if(startNewChord + 5 <= Time.time) {
    startNewChord = -1;
    ShowDots();
   }
  }
 }
 private void OnEnable() {
  Hand();
 }
 
 /// <summary>
 /// The x order of dots 0 and 2 shows which hand's layout is already in place, so repeated enables
 /// don't flip it back.
 /// </summary>
 private void Hand() {
  if(TunerGUI.rightHand) {
   if(dotsGO[0].transform.localPosition.x > dotsGO[2].transform.localPosition.x) return;
  }
  else if(dotsGO[0].transform.localPosition.x < dotsGO[2].transform.localPosition.x) return;
  
  int n = 6;
  Vector3 h;
  // Pairs (0,5), (1,4) and (2,3) swap; dots trade only x, keeping the y that holds their fret.
  for(int i=0;i<n*0.5f;i++) {
   h = topLabels[n-1-i].transform.localPosition; topLabels[n-1-i].transform.localPosition = topLabels[i].transform.localPosition; topLabels[i].transform.localPosition = h;
   h = verticals[n-1-i].transform.localPosition; verticals[n-1-i].transform.localPosition = verticals[i].transform.localPosition; verticals[i].transform.localPosition = h;
   h = verticalsBG[n-1-i].localPosition; verticalsBG[n-1-i].localPosition = verticalsBG[i].localPosition; verticalsBG[i].localPosition = h;
   h = dotsGO[n-1-i].transform.localPosition;
   
   dotsGO[n-1-i].transform.localPosition =
    new Vector3(dotsGO[i].transform.localPosition.x, dotsGO[n-1-i].transform.localPosition.y, dotsGO[n-1-i].transform.localPosition.z);
    
   dotsGO[i].transform.localPosition =
    new Vector3(h.x, dotsGO[i].transform.localPosition.y, dotsGO[i].transform.localPosition.z);
  }
 }
 
 public void Correct() {
  diagrams.guitarSignalProcessor.listen = false;
  startNewChord = -1;
  for(int i=0;i<6;i++)
   if(presentChord.strings[i] != -1) HighLightString(i, Color.green);
   else HighLightString(i, new Color32(255,0,0,75));

  diagrams.CorrectAnswer();
 }
 
 public void Wrong() {
  diagrams.guitarSignalProcessor.listen = false;
  startNewChord = -1;
  StartCoroutine(WrongCoroutine());
 }
 private IEnumerator WrongCoroutine() {
  diagrams.WrongAnswer();
  yield return new WaitForSeconds(0.3f);
  diagrams.ChangeChord();
 }
 
 public void Reset() {
  chordName.text = string.Empty;
  diagrams.guitarSignalProcessor.correctChordNumber = -1;
 }
 
 public void ExplodeDots() {
  for(int i=0;i<dotsGO.Length;i++) {
   dotsGO[i].GetComponent<ThingsResizer>().Animate();
   dotsGO[i].GetComponent<ThingsTransChanger>().Animate();
  }
 }
 
 public void Present(Diagrams.Chords chord, int number) {
  presentChordNumber = number;
  presentChord = chord;
  chordName.text = string.Empty;
  animation.Play("FlipDiagram");
 }
 public void Shake() {
  animation.Play("ShakeDiagram");
 }
 
 public void HighLightString(int str, Color color) {
  verticals[str].color = color;
  if(verticalsInitialHeight < 0) verticalsInitialHeight = verticals[str].height;
  verticals[str].height = Mathf.RoundToInt(verticalsInitialHeight * color.g); //Vertical for this string
 }
 
 public void ChangeDiagram() {
  for(int i=0;i<6;i++) {
   // Hides the fingering and restores any line shrunk by an earlier Correct, leaving a blank board
   // until ShowDots.
   dotsGO[i].SetActive(false);
   topLabels[i].text = " "; verticals[i].color = Color.white;
   if(verticalsInitialHeight >= 0) verticals[i].height = verticalsInitialHeight;
  }
  
  bool bFret = presentChord.fret == 0 ? false : true;
  fret.SetActive(bFret); if(bFret) fretNumber.text = string.Empty + presentChord.fret;
  topBarFull.SetActive(!bFret); topBarEmpty.SetActive(bFret);
  chordName.text = presentChord.name;
  diagrams.guitarSignalProcessor.ListenChord();
  diagrams.guitarSignalProcessor.correctChordNumber = presentChordNumber;
  // Starts the five-second countdown that Update reads.
  startNewChord = Time.time;
 }
 
 /// <summary>
 /// Draws the stored chord: X and translucent red for -1, O for 0, otherwise a dot at y
 /// (fret-1)*-200-230, e.g. fret 2 at -430; dot size and fade are first reset to 1 and 255.
 /// </summary>
 private void ShowDots() {
  for(int i=0;i<6;i++) {
   if(dotsGO.Length > 0) {
    ThingsResizer resizer = dotsGO[i].GetComponent<ThingsResizer>();
    ThingsTransChanger transChanger = dotsGO[i].GetComponent<ThingsTransChanger>();
    resizer.defaultValue = 1; transChanger.defaultTrans = 255;
    resizer.Default(); transChanger.Default();
   }
   
   int value = presentChord.strings[i];
   if(value == -1) {
    topLabels[i].text = "X";
    verticals[i].color = new Color32(255,0,0,75);
    dotsGO[i].SetActive(false);
   }
   else if(value == 0) {
    topLabels[i].text = "O";
    verticals[i].color = Color.white; dotsGO[i].SetActive(false);
   }
   else {
    topLabels[i].text = " "; verticals[i].color = Color.white;
    if(dotsGO.Length > 0) {
     dotsGO[i].SetActive(true);
     Vector3 vector = dotsGO[i].transform.localPosition;
     dotsGO[i].transform.localPosition =
			    new Vector3(vector.x, (value-1)*-200-230, vector.z);
    }
   }
  }
 }
}

/*
 * Draws one chord as a six-string fretboard and reports the player's answer to the shared Diagrams
 * controller. Present stores the chord and plays the flip animation; ChangeDiagram draws labels,
 * string lines, dots and the fret marker from that chord, then starts listening with the expected
 * chord number. Correct and Wrong stop listening before giving feedback, and Hand mirrors the
 * layout on enable to suit the chosen hand.
 */
using System.Collections;
using UnityEngine;
public class Diagram4th : MonoBehaviour, Diagrams.Diagram, Diagrams.GuitarSignal { public Diagrams.Chords presentChord { get; set; }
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
 private void OnEnable() {
  Hand();
 }
 
 /// <summary>
 /// The x order of dots 0 and 2 shows which hand's layout is already in place, so repeated enables
 /// leave it alone instead of flipping it back.
 /// </summary>
 private void Hand() {
  if(TunerGUI.rightHand) {
   if(dotsGO[0].transform.localPosition.x > dotsGO[2].transform.localPosition.x) return;
  }
  else if(dotsGO[0].transform.localPosition.x < dotsGO[2].transform.localPosition.x) return;
  
  int n = 6;
  Vector3 h;
  // n*0.5 is 3, so the pairs (0,5), (1,4) and (2,3) swap once each.
  for(int i=0;i<n*0.5f;i++) {
   h = topLabels[n-1-i].transform.localPosition; topLabels[n-1-i].transform.localPosition = topLabels[i].transform.localPosition; topLabels[i].transform.localPosition = h;
   h = verticals[n-1-i].transform.localPosition; verticals[n-1-i].transform.localPosition = verticals[i].transform.localPosition; verticals[i].transform.localPosition = h;
   h = verticalsBG[n-1-i].localPosition; verticalsBG[n-1-i].localPosition = verticalsBG[i].localPosition; verticalsBG[i].localPosition = h;
   h = dotsGO[n-1-i].transform.localPosition;
   
   // Dots trade only x and keep their own y, which holds their fret.
   dotsGO[n-1-i].transform.localPosition =
    new Vector3(dotsGO[i].transform.localPosition.x, dotsGO[n-1-i].transform.localPosition.y, dotsGO[n-1-i].transform.localPosition.z);
    
   dotsGO[i].transform.localPosition =
    new Vector3(h.x, dotsGO[i].transform.localPosition.y, dotsGO[i].transform.localPosition.z);
  }
 }
 
 public void Correct() {
  diagrams.guitarSignalProcessor.listen = false;
  // Translucent red has green 0, so HighLightString shrinks a muted string's line to nothing,
  // while green keeps the full height.
  for(int i=0;i<6;i++)
   if(presentChord.strings[i] != -1) HighLightString(i, Color.green);
   else HighLightString(i, new Color32(255,0,0,75));
  
  diagrams.CorrectAnswer();
 }
 
 public void Wrong() {
  diagrams.guitarSignalProcessor.listen = false;
  StartCoroutine(WrongCoroutine());
 }
 private IEnumerator WrongCoroutine() {
  diagrams.WrongAnswer();
  yield return new WaitForSeconds(0.3f);
  diagrams.ChangeChord();
 }
 
 public void Reset() {
  chordName.text = string.Empty;
  // -1 leaves the processor expecting no chord until ChangeDiagram sets one.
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
  // The first height seen stands for every line, so all lines must start equally tall.
  if(verticalsInitialHeight < 0) verticalsInitialHeight = verticals[str].height;
  verticals[str].height = Mathf.RoundToInt(verticalsInitialHeight * color.g); //Vertical for this string
 }
 
 public void ChangeDiagram() {
  for(int i=0;i<6;i++) {
   if(dotsGO.Length > 0) {
    ThingsResizer resizer = dotsGO[i].GetComponent<ThingsResizer>();
    ThingsTransChanger transChanger = dotsGO[i].GetComponent<ThingsTransChanger>();
    // Undoes any scaling or fading left on the dots by ExplodeDots.
    resizer.defaultValue = 1; transChanger.defaultTrans = 255;
    resizer.Default(); transChanger.Default();
   }
   
   // A muted string's line shrunk by HighLightString gets its height back for the next chord.
   if(verticalsInitialHeight >= 0) verticals[i].height = verticalsInitialHeight;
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
     // Fret 1 sits at y -230 and each further fret 200 lower: fret 3 gives (3-1)*-200-230 = -630.
     dotsGO[i].transform.localPosition =
			    new Vector3(vector.x, (value-1)*-200-230, vector.z);
    }
   }
  }
  // Fret 0 shows the full top bar and no number; any other fret shows its number above the empty
  // bar.
  bool bFret = presentChord.fret == 0 ? false : true;
  fret.SetActive(bFret); if(bFret) fretNumber.text = string.Empty + presentChord.fret;
  topBarFull.SetActive(!bFret); topBarEmpty.SetActive(bFret);
  chordName.text = presentChord.name;
  diagrams.guitarSignalProcessor.ListenChord();
  diagrams.guitarSignalProcessor.correctChordNumber = presentChordNumber;
 }
}

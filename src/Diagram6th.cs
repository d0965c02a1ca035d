/*
 * Cycles chord names through five labels: each correct answer, triggered here by the C key,
 * advances step and replays an animation on every label, and ChangeDiagram writes the name of
 * chordList[4] into the label just before step.
 */
using System.Collections.Generic;
using UnityEngine;
public class Diagram6th : MonoBehaviour { public Diagrams diagrams;
 private Diagrams.Chords presentChord;
 private List<Diagrams.Chords> chordList;
 public UILabel [] chordName;
 private string[] animationNames = new string[]{"ZeroToMinusOne","OneToZero","TwoToOne","ThreeToTwo","FourToThree"};
 private int step = -1;
 private void Awake() {
  chordList = new List<Diagrams.Chords>();
 }
 private void Update() {
  if(Input.GetKeyUp(KeyCode.C)) Correct();
 }
 public void AddChord(Diagrams.Chords chord) {
  chordList.Add(chord);
 }
 public void RemoveChord() {
  chordList.RemoveAt(0);
 }
 private void Correct() {
  step++; if(step > 4) step = 0;
  diagrams.CorrectAnswer();
  int k = 0;
  // Label (step+k) mod 5 plays animationNames[k]; with step 1, labels 1, 2, 3, 4, 0 play
  // ZeroToMinusOne through FourToThree.
  for(int i=step;i<=step+4;i++) {
   int range = i;
   if(range > 4) range -= 5;
   chordName[range].transform.parent.animation.Play(animationNames[k]); k++;
  }
 }
 public void Reset() {
  if(chordList != null && chordList.Count > 0)
   for(int i=0;i<chordList.Count;i++) chordName[i].text = chordList[i].name;
 }
 public  void Present() {
  ChangeDiagram();
 }
 
 public void ChangeDiagram() {
  int previous = step - 1;
  // Before any Correct, step is -1, so previous wraps to 4; ChangeDiagram needs at least five
  // chords in the list.
  if(previous < 0) previous = 4;
  chordName[previous].text = chordList[4].name;
  ListenChord(chordList[previous]);
 }
 
 private void ListenChord(Diagrams.Chords chord) {
 }
}

/*
 * A sound-only diagram: Present plays the chord through Diagrams instead of drawing it, PlayAgain
 * replays it, ShowWave queues a shake and plays the wave, and Reset and ChangeDiagram only log a
 * warning.
 */
using UnityEngine;

public class Diagram2nd : MonoBehaviour, Diagrams.Diagram
{
	public Diagrams diagrams;
	
	public Transform wave;
	
	public void Reset()
	{
		Debug.LogWarning("No implementation");
	}
	
	public void ChangeDiagram()
	{
		Debug.LogWarning("No implementation");
	}
	
	public void Present(Diagrams.Chords chord, int index = 0)
	{
		diagrams.PlayChord(chord, 0.25f);
	}
	
	public void ShowWave()
	{
		animation.PlayQueued("SimpleShake", QueueMode.CompleteOthers);
		wave.animation.Play();
	}
	
	public void PlayAgain()
	{
		diagrams.PlayChordAgain();
	}

	public void Shake()
	{
		animation.Play("ShakeDiagram");
	}
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays an animated phrase on a score event or at round start, optionally writing a random phrase
/// from the list into a Text first.
/// </summary>
public class Phrases : MonoBehaviour
{
	/// <summary>
	/// OnScore listens to onScore. StartRound and OnceOnStartRound listen to startRound, and the
	/// latter unsubscribes after its first showing.
	/// </summary>
	public enum ShowTime { OnScore, StartRound, OnceOnStartRound }
	public ShowTime showTime;
	public Text text;
	public string[] randomPhrases;
	
	Animator anim;
	
	void Start()
	{
		anim = GetComponent<Animator>();
		
		if(showTime == ShowTime.OnScore)
			GameManager.onScore.AddListener(Show);
		else if(showTime == ShowTime.StartRound || showTime == ShowTime.OnceOnStartRound)
			GameManager.startRound.AddListener(Show);	
	}
	
	void Show()
	{
		if(text)
			text.text = randomPhrases[Random.Range(0,randomPhrases.Length)].ToUpper();
			
		anim.Play("Default");
		
		// Delegates compare equal by target and method, so this removes the listener added in
		// Start.
		if(showTime == ShowTime.OnceOnStartRound)
			GameManager.startRound.RemoveListener(Show);	
	}	
}

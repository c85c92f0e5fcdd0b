/*
 * Types a sequence of texts into a UI Text one character at a time, at each entry's speed in
 * characters per second. When an entry finishes, its action fires after its delay; the next entry
 * begins only when nextText is called. skip jumps ahead at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[System.Serializable]
public class TextContent{
	public string text;
	public float speed=20;
	public float delay;
	public TextAnchor alignment = TextAnchor.MiddleLeft;
	public UnityEvent action;
}
public class TextAnim : MonoBehaviour {
	public TextContent[] contents;
	public string[] sepratedStr;
	int charIndex;
	public int textIndex;
	float time;
	Text text;

	public Animator anim;
	bool typing;

	// Use this for initialization
	void Start () {
		text = GetComponent<Text>();
		nextText();
	}
	void nextAction () {
		// textIndex has already moved past the finished entry, hence the minus one.
		if(contents[textIndex-1].action !=null)
			contents[textIndex-1].action.Invoke();
	}
	void FixedUpdate () {
		if(typing){
			// For example speed 20 at 0.02 second steps adds 0.4, so one character appears every
			// third step.
			time += Time.fixedDeltaTime*contents[textIndex].speed;
			if(time>=1){
				if(charIndex < sepratedStr.Length)
					text.text += sepratedStr[charIndex];
				charIndex++;
				time=0;
				if(charIndex>=sepratedStr.Length){
					if(textIndex < contents.Length){
						Invoke("nextAction", contents[textIndex].delay);
					}
					textIndex++;
					typing = false;
				}
			}
		}
	}
	public void skip () {
		textIndex++;
		typing=false;
		CancelInvoke();
		if(textIndex < contents.Length){
			Invoke("nextAction", 0);
			nextText();
		}
	}
	public void nextText () {
		typing = true;
		
		time=0;
		charIndex=0;
		text.text = string.Empty;
		text.alignment = contents[textIndex].alignment;
		string fulltext = contents[textIndex].text;
		// Turns a typed backslash followed by n into a real line break.
		fulltext = fulltext.Replace("\\n", "\n");
		sepratedStr = new string[fulltext.Length];
		for(int i=0; i<fulltext.Length;i++){
			sepratedStr[i] = fulltext.Substring(i,1);
		}
	}
	public void setAnimTrigger (string _name) {
		anim.SetTrigger(_name);
	}
	
	public void setActive (GameObject _go) {
		_go.SetActive(true);
	}
	public void setInactive (GameObject _go) {
		_go.SetActive(false);
	}
}

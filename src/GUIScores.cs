/*
 * Shows an online high-score list and a local top-ten list, and lets the player post a score that
 * beats the last online entry. Start merges the last game's points into ten PlayerPrefs scores and
 * starts getScores, which downloads the list and splits it into rank, name and score columns.
 * OnGUI draws whichever list the static selectionList picks, and may show a name field whose Post
 * button runs postScore. postScore checks the name, sends a hashed score and reloads the list. On
 * mobile, Update turns touch drags into a scroll offset, clamped using sizes that OnGUI sets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

[Serializable]
public class GUIScores : MonoBehaviour
{
	/// <summary>
	/// Appended to the name and score before MD5 hashing in postScore and postWinner.
	/// </summary>
	private string secretKey;
	private string addScoreUrl;
	private string highscoreUrl;
	private string addWinnerUrl;
	private string validateUrl;
	private string puntajes;
	private Vector2 scrollViewVector ;
	/// <summary>
	/// Number of online score rows. It starts at 3 until getScores replaces it, and it sets the
	/// scroll content height as linecount*40+10.
	/// </summary>
	private int linecount;
	public GUIStyle CustomTextBox;
	private int lastscore;
	private int secondscore;
	[NonSerialized]
	public static int selectionList = 0;
	private string[] ScoresList;
	private List<int> pscores;
	public GUISkin skinleft;
	public GUISkin skinright;
	public GUISkin skinrest;
	[NonSerialized]
	public static bool posted = false;
	[NonSerialized]
	public static int FinalScore = 0;
	private string[] lines;
	private string[] words;
	private string errormsg;
	private string numberlist;
	private string playerlist;
	private string scorelist;
	private int toplist;
	private int heightlist;
	private float textscroll;	
	private bool mobile;

	public GUIScores() {
		secretKey = "YOUR_SECRET_KEY";
		addScoreUrl = "http://www.scores.example/Gems/addscore.php?"; 
		highscoreUrl = "http://www.scores.example/Gems/display.php";
		addWinnerUrl = "http://www.scores.example/Gems/addwinner.php?"; 
		validateUrl = "http://www.scores.example/forum/validuser.php?";
		scrollViewVector = Vector2.zero;
		linecount = 3;
		secondscore = 20;
		ScoresList = new string[]{LanguageManager.GetText("Global"),LanguageManager.GetText("Local")};
		lines = new string[]{string.Empty};
		words = new string[]{string.Empty};
		errormsg = string.Empty;
		numberlist = string.Empty;
		playerlist = string.Empty;
		scorelist = string.Empty;
	}
	public virtual void Start()
	{
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			mobile = true;
		}	
		FinalScore = ScoreScript.points;
		StartCoroutine(getScores());
		pscores = new List<int>();
		pscores.Add(PlayerPrefs.GetInt("MyScore0",0));
		pscores.Add(PlayerPrefs.GetInt("MyScore1",0));
		pscores.Add(PlayerPrefs.GetInt("MyScore2",0));
		pscores.Add(PlayerPrefs.GetInt("MyScore3",0));
		pscores.Add(PlayerPrefs.GetInt("MyScore4",0));
		pscores.Add(PlayerPrefs.GetInt("MyScore5",0));
		pscores.Add(PlayerPrefs.GetInt("MyScore6",0));
		pscores.Add(PlayerPrefs.GetInt("MyScore7",0));
		pscores.Add(PlayerPrefs.GetInt("MyScore8",0));
		pscores.Add(PlayerPrefs.GetInt("MyScore9",0));
		// Sorted ascending, so pscores[0] is the lowest saved score and pscores[9] the highest.
		pscores.Sort();
		// The new score replaces the lowest one only if it is higher and came from a new game. For
		// example, saved scores 0 to 900 with FinalScore 300 put 300 in place of 0. Re-sorting
		// keeps MyScore0 to MyScore9 in ascending order.
		if (FinalScore > pscores[0] && GUISettingss.startNewGame) {
			pscores[0] = FinalScore;
			pscores.Sort();
			PlayerPrefs.SetInt("MyScore0",pscores[0]);
			PlayerPrefs.SetInt("MyScore1",pscores[1]);
			PlayerPrefs.SetInt("MyScore2",pscores[2]);
			PlayerPrefs.SetInt("MyScore3",pscores[3]);
			PlayerPrefs.SetInt("MyScore4",pscores[4]);
			PlayerPrefs.SetInt("MyScore5",pscores[5]);
			PlayerPrefs.SetInt("MyScore6",pscores[6]);
			PlayerPrefs.SetInt("MyScore7",pscores[7]);
			PlayerPrefs.SetInt("MyScore8",pscores[8]);
			PlayerPrefs.SetInt("MyScore9",pscores[9]);
		}
	}
	public virtual IEnumerator postScore(int score)
	{
		WWWForm form = new WWWForm();
		form.AddField("forum_user",GUISettingss.username);
		WWW valid = new WWW(validateUrl,form);
		yield return valid;
		// The score is sent only when the validation request succeeds and answers EXISTS for the
		// username. It carries an MD5 hash of username, score and secretKey.
		if (string.IsNullOrEmpty(valid.error) && valid.text == "EXISTS") {
			string hash = Md5.Md5Sum(GUISettingss.username+score+secretKey);
			string highscore_url = (addScoreUrl+"name="+WWW.EscapeURL(GUISettingss.username)) + "&score="+score + "&hash="+hash;
			WWW hs_post = new WWW(highscore_url);
			yield return hs_post;
			if (!string.IsNullOrEmpty(hs_post.error)) {
				errormsg = LanguageManager.GetText("ScoresInternetToPost");
			}
			else {
				posted = true;
				PlayerPrefs.SetString("Username",GUISettingss.username);
				// After one second, getScores runs again to refresh the displayed list.
				yield return new WaitForSeconds(1);
				StartCoroutine(getScores());
			}
		}
		else {
			if (!string.IsNullOrEmpty(valid.error)) {
				errormsg = LanguageManager.GetText("ScoresInternetToPost");
			}
			// A CLEAR reply shows the register message. If an error and CLEAR come together, the
			// register text is the one left.
			if (valid.text == "CLEAR") {
				errormsg = LanguageManager.GetText("ScoresRegister");
			}
		}
	}
	public virtual IEnumerator postWinner(object email, string name, object score)
	{
		string hash = Md5.Md5Sum(name+score+secretKey);
		string winscore_url = (addWinnerUrl+"email="+email) + ("&name="+WWW.EscapeURL(name))+ "&score="+score + "&hash="+hash;
		WWW hs_post = new WWW(winscore_url);
		yield return hs_post;	
	}
	public virtual IEnumerator getScores()
	{
		errormsg = LanguageManager.GetText("Loading Scores");
		WWW hs_get = new WWW(highscoreUrl);
		yield return hs_get;
		if (!string.IsNullOrEmpty(hs_get.error)) {
			errormsg = LanguageManager.GetText("ScoresInternetToGet");
		}
		else {
			puntajes = hs_get.text;
			lines = puntajes.Split('\n');
			// Each row is expected to end with a newline, so the last split item is empty and
			// linecount equals the row count. lastscore is the last word of the final row, the
			// value a new result must exceed for the post prompt.
			linecount = lines.Length-1;
			words = lines[linecount-1].Split(' ');
			lastscore = int.Parse(words[words.Length-1]);
			if (lines.Length > 9) {
				secondscore = int.Parse(lines[9].Split(' ')[lines[9].Split(' ').Length-1]);
			}
			if (lines.Length > 1) {
				errormsg = string.Empty;
				numberlist = string.Empty;
				playerlist = string.Empty;
				scorelist = string.Empty;
				for (int everyscore = 0; everyscore < lines.Length-1; everyscore++) {
					words = lines[everyscore].Split(' ');
					numberlist = numberlist+"\n\n"+words[0];
					// The name is the text between the rank word and the score word. For example,
					// "1 Ann Lee 500" yields " Ann Lee ", and the next line drops that trailing
					// space from playerlist.
					playerlist = playerlist+"\n\n"+lines[everyscore].Substring(words[0].Length,lines[everyscore].Length-words[words.Length-1].Length-words[0].Length);
					playerlist = playerlist.Substring(0,playerlist.Length-1);
					// Scores are shown with group separators, e.g. 12345 as 12,345 in an English
					// culture.
					scorelist = scorelist+"\n\n"+String.Format("{0:n0}",int.Parse(words[words.Length-1]));
				}
				// Each entry was prefixed with two newlines. Dropping the first character from all
				// three columns keeps them starting on the same line.
				numberlist = numberlist.Substring(1);
				playerlist = playerlist.Substring(1);
				scorelist = scorelist.Substring(1);
			}
		}
	}
	public virtual void Update()
	{
		if (mobile) {
			foreach (Touch touch in Input.touches) {
				if (touch.phase == TouchPhase.Moved) {
					textscroll += touch.deltaPosition.y;
					// Dragging adds the finger's vertical movement to the offset, clamped between
					// 0 and content height minus view height. For example, 100 rows with
					// heightlist 300 allow at most 100*40+10-300 = 3710.
					if (textscroll > linecount*40+10-heightlist) {
						textscroll = linecount*40+10-heightlist;
					}
					if (textscroll < 0) {
						textscroll = 0;
					}
				}
			}
			scrollViewVector.y = textscroll;
		}
	}
	public virtual void OnGUI()
	{
		// Rebuilt every frame so the tab labels follow a language change.
		ScoresList = new string[]{LanguageManager.GetText("Global"),LanguageManager.GetText("Local")};
		float maxwidth = Screen.width;
		float maxheight = Screen.height;
		if (Screen.width < GUISettingss.widthLimit || mobile) {
			GUI.matrix = Matrix4x4.TRS(Vector3.zero,Quaternion.AngleAxis(0,new Vector3(0,1,0)),new Vector3(1.0f*Screen.width/GUISettingss.widthLimit,1.0f*Screen.width/GUISettingss.widthLimit,1.0f));
			maxwidth = GUISettingss.widthLimit;
			maxheight = GUISettingss.widthLimit*Screen.height/Screen.width;
		}
		GUI.skin = skinrest;
		GUI.skin.label.alignment = TextAnchor.UpperCenter;
		if (selectionList == 0) {
			// The prompt layout is used when the score is unposted, positive, above lastscore,
			// from a new game, and the build is unlocked or has koins. The same test, split in
			// two, chooses the input controls below.
			if (!posted && FinalScore > 0 && FinalScore > lastscore && lastscore > 0 && GUISettingss.startNewGame && (GUIAbout.unlocked || GUIAbout.koins > 0)) {
				GUI.Label(new Rect(maxwidth/2-200,maxheight/2-260, 400, 40),LanguageManager.GetText("Your Score")+" "+FinalScore);
			}
			else {
				GUI.Label(new Rect(maxwidth/2-200,maxheight/2-290, 400, 40),LanguageManager.GetText("Your Score")+" "+FinalScore);
				GUI.Label(new Rect(maxwidth/2-200,maxheight/2-260, 400, 40),LanguageManager.GetText("Top100Scores"));
			}
		}
		else {
			GUI.Label(new Rect(maxwidth/2-200,maxheight/2-290, 400, 40),LanguageManager.GetText("Your Score")+" "+FinalScore);
			GUI.Label(new Rect(maxwidth/2-200,maxheight/2-180, 400, 40),LanguageManager.GetText("Top10Scores"));
		}
		GUI.Label(new Rect(maxwidth/2-400,maxheight-90, 800, 60),errormsg);
		GUI.skin.label.alignment = TextAnchor.UpperLeft;
		if (!posted && FinalScore > 0 && FinalScore > lastscore && lastscore > 0 && GUISettingss.startNewGame) {
			if (GUIAbout.unlocked || GUIAbout.koins > 0) {
				GUI.skin.label.alignment = TextAnchor.UpperCenter;
				GUI.skin.verticalScrollbarThumb.fixedHeight = 40;
				GUI.Label(new Rect(maxwidth/2-300,maxheight/2-200, 600, 40),LanguageManager.GetText("ScoresEnterName"));
				GUI.skin.label.alignment = TextAnchor.UpperLeft;
				GUISettingss.username = GUI.TextField(new Rect(maxwidth/2-260,maxheight/2-160,260,60),GUISettingss.username);
				// Names are cut to 25 characters.
				if (GUISettingss.username.Length > 25) {
					GUISettingss.username = GUISettingss.username.Substring(0,25);
				}
				if (GUI.Button(new Rect(maxwidth/2+10,maxheight/2-160,120,60),LanguageManager.GetText("Post"))) {
					// Posting is ignored while the field is empty or still reads Username.
					if (GUISettingss.username != "Username" && GUISettingss.username != string.Empty) {
						StartCoroutine(postScore(FinalScore));
					}
				}
				if (GUI.Button(new Rect(maxwidth/2+140,maxheight/2-160,120,60),LanguageManager.GetText("Register"))) {
					Application.OpenURL("http://www.scores.example/Forums/register.html");
				}
				// With the name prompt shown, the list sits higher and is shorter. Update also
				// uses heightlist to clamp scrolling.
				toplist = 80;
				heightlist = 300;
			}
			else {
				toplist = 220;
				heightlist = 463;
				GUI.skin.verticalScrollbarThumb.fixedHeight = 0;
			}
		}
		else {
			toplist = 220;
			heightlist = 463;
			GUI.skin.verticalScrollbarThumb.fixedHeight = 0;
		}
		if (selectionList == 0) {
			// The content height linecount*40+10 matches the scroll clamp in Update.
			scrollViewVector = GUI.BeginScrollView(new Rect(maxwidth/2-240, maxheight/2-toplist, 480,heightlist), scrollViewVector, new Rect(0, 0, 400, (linecount*40+10))) ;
			GUI.Label(new Rect(0,0,400,(linecount*47)),numberlist);
			GUI.Label(new Rect(40,0,260,(linecount*47)),playerlist);
			// Scores are right-aligned in a box two pixels narrower than the rank column, over the
			// same rows.
			GUI.skin.label.alignment = TextAnchor.UpperRight;
			GUI.Label(new Rect(0,0,398,(linecount*47)),scorelist);
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
			GUI.EndScrollView();
		}
		else {
			string extraspace = "                 ";
			int ypos = 360;
			// The local list runs from the highest score (index 9) down to the lowest. Padding is
			// 14 minus twice the digit count in spaces, so 500 gets 8 spaces, and each extra digit
			// takes two spaces away.
			GUI.Label(new Rect(maxwidth/2-60,maxheight/2-480+ypos, 400, 40),"1.        "+extraspace.Substring(1,14-pscores[9].ToString().Length*2)+pscores[9]);
			GUI.Label(new Rect(maxwidth/2-60,maxheight/2-450+ypos, 400, 40),"2.        "+extraspace.Substring(1,14-pscores[8].ToString().Length*2)+pscores[8]);
			GUI.Label(new Rect(maxwidth/2-60,maxheight/2-420+ypos, 400, 40),"3.        "+extraspace.Substring(1,14-pscores[7].ToString().Length*2)+pscores[7]);
			GUI.Label(new Rect(maxwidth/2-60,maxheight/2-390+ypos, 400, 40),"4.        "+extraspace.Substring(1,14-pscores[6].ToString().Length*2)+pscores[6]);
			GUI.Label(new Rect(maxwidth/2-60,maxheight/2-360+ypos, 400, 40),"5.        "+extraspace.Substring(1,14-pscores[5].ToString().Length*2)+pscores[5]);
			GUI.Label(new Rect(maxwidth/2-60,maxheight/2-330+ypos, 400, 40),"6.        "+extraspace.Substring(1,14-pscores[4].ToString().Length*2)+pscores[4]);
			GUI.Label(new Rect(maxwidth/2-60,maxheight/2-300+ypos, 400, 40),"7.        "+extraspace.Substring(1,14-pscores[3].ToString().Length*2)+pscores[3]);
			GUI.Label(new Rect(maxwidth/2-60,maxheight/2-270+ypos, 400, 40),"8.        "+extraspace.Substring(1,14-pscores[2].ToString().Length*2)+pscores[2]);
			GUI.Label(new Rect(maxwidth/2-60,maxheight/2-240+ypos, 400, 40),"9.        "+extraspace.Substring(1,14-pscores[1].ToString().Length*2)+pscores[1]);
			// The tenth row uses 13 instead of 14, one space less padding.
			GUI.Label(new Rect(maxwidth/2-60,maxheight/2-210+ypos, 400, 40),"10.       "+extraspace.Substring(1,13-pscores[0].ToString().Length*2)+pscores[0]);
		}
		GUI.skin = skinleft;
		// Two one-button grids act as tabs. The second grid is given selectionList-1 and its
		// result gets 1 added, so it shows selected only when selectionList is 1. Clicking it
		// returns 0, which sets selectionList to 1. When selectionList is 0 and the second grid is
		// not clicked, it returns -1 and the sum stays 0. The second assignment runs last, so its
		// result decides the value.
		selectionList = GUI.SelectionGrid(new Rect(maxwidth/2-120,maxheight-60,120,60),selectionList,new string[]{ScoresList[0]},1);
		GUI.skin = skinright;
		selectionList = (1+GUI.SelectionGrid(new Rect(maxwidth/2,maxheight-60,120,60),selectionList-1,new string[]{ScoresList[1]},1));
	}
}

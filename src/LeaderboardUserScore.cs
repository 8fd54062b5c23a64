/*
 * Fills one leaderboard row from a UserScore, showing the highlight background only for the
 * player's own entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardUserScore : MonoBehaviour
{
	public Image 	background_me;
	public Text 	rank_text;
	public Text 	name_text;
	public Text 	score_text;

    public void Init(UserScore user_score)
    {
    	rank_text.text = user_score.rank.ToString()+".";
    	name_text.text = user_score.name;
    	score_text.text = user_score.score.ToString();
    	background_me.enabled = user_score.me; 
    }
}

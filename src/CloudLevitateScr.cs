/*
 * Makes a cloud wobble around its place with random amplitudes. It uses a larger step divisor
 * outside the menu scene and stops while the game is paused.
 */
using UnityEngine;

public class CloudLevitateScr : MonoBehaviour {

    public float time;
    public Vector2 factor1;
    public Vector2 factor2;
    public int divForse;
	void Start () {
        factor1 = new Vector2(Random.Range(0f, 2f), Random.Range(0.1f, 0.8f));
        factor2 = new Vector2(Random.Range(0.1f, 2f), Random.Range(0f, 2f));
        if (GameManager.Instance.gSceneName == GameManager.Scenes.Menu)
        {
            divForse = Random.Range(400, 500);
        }
        else
        {
            divForse = Random.Range(1000, 1300);
        }
    }

    void Update () {
        if (!GameManager.Instance.gPaused)
        {
            time += Time.deltaTime;
            // Both terms share sin(time), so the step is sin(time) times the factor sum; a sum of
            // 1 with divisor 1000 moves at most 0.001 per frame.
            float x = Mathf.Sin(time) * factor1.x + Mathf.Sin(time) * factor1.y;
            float y = Mathf.Cos(time) * factor2.x + Mathf.Cos(time) * factor2.y;
            gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x + x / divForse, gameObject.transform.localPosition.y + y / divForse, gameObject.transform.localPosition.z);
        }
    }
}

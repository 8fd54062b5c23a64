/*
 * Grants a ring bonus when a ball or rocket first enters the trigger. The entry marks PassedRing;
 * Green adds one ball and refreshes its counter, and Gold sets a triple score multiplier. Fire and
 * Blue rings only mark the pass. A solid contact flags HittedObstclRing.
 */
using UnityEngine;
using Spine;

public class BonusRingScrpt : MonoBehaviour
{
    public enum Type
    {
        Fire,
        Gold,
        Blue,
        Green
    }
    /// <summary>
    /// Public latch, so each ring grants its bonus once.
    /// </summary>
    public bool Colided;
    public Type type;
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Ball" || other.gameObject.tag == "Rocket")
        {
            if (!Colided)
            {
                Colided = true;
                PlayerController.Instance.PassedRing = true;
                switch (type)
                {
                    case Type.Green:
                        PlaygroundController.Instance.BallsInt++;
                        PlaygroundController.Instance.ShowStatusMessage("  + 1 Мяч ", 2f, true);
                        // Runs after the increment, so the label shows the new count.
                        PlaygroundController.Instance.BallsTxt.text = PlaygroundController.Instance.BallsInt.ToString();
                        break;
                    case Type.Gold:
                        PlaygroundController.Instance.ScoreMultiply = 3;
                        PlaygroundController.Instance.ShowStatusMessage(" X3 ", 2f, true);
                        break;
                }
            }
        }
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        // Any collision counts, whatever the other object's tag.
        PlayerController.Instance.HittedObstclRing = true;
    }

    void OnTriggerExit2D(Collider2D other)
    {
        // Rockets do not light, nor does a ball whose shot has already ended.
        if (other.gameObject.tag == "Ball" && other.gameObject == PlayerController.Instance.CurrentBall)
        {
            PlayerController.Instance.CurrentBall.GetComponent<BallController>().LightFire();
        }
    }
}

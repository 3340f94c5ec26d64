/*
 * Drives one launched penguin through two states, flying and crashing, and resolves what it hits.
 * Fly starts a leftward flight that slows and reverses, and passing the fly end line destroys the
 * penguin with any fish it carries. Catchable fish score and are attached, while a danger fish or
 * the mother calls Crash, which spawns a hit effect and lets Update spin the penguin away. Scores,
 * counts and danger live on the GameData singleton.
 */
using UnityEngine;
using System.Collections;

public class Penguin : MonoBehaviour {
    private float m_fVx = 1300;
    private float m_fAccelX = -800;

    private float m_fWidthSize = 75;

    private int m_index;

    private bool m_bFly;
    private bool m_bCrash;

    private float m_fCrashTargetX;
    private float m_fCrashDirY;

    private Transform m_fish;

	// Update is called once per frame
	void Update () {
        if(m_bFly) {
            // m_fAccelX is negative, so the leftward speed falls by 800 per second from 1300 and
            // turns rightward after about 1.6 seconds.
            m_fVx += m_fAccelX * Time.deltaTime;

            transform.position -= new Vector3(m_fVx * Time.deltaTime, 0, 0);

            // The 75-unit width offset makes the check use the penguin's right edge, so it is
            // removed only once fully past the line.
            if (transform.position.x + m_fWidthSize < GameData.END_FLY_X) {
                m_bFly = false;
                SoundManager.Instance.Play(GameSound.PENGUIN_DROP);

                if(m_fish != null) {
                    DestroyObject(m_fish.gameObject);
                }
                DestroyObject(this.gameObject);
            }
        }

        if(m_bCrash) {
            // Each frame closes a fraction 10*deltaTime of the horizontal gap to the target, so x
            // eases in; y moves 1000 units per second, up for dirY 1 and down for -1.
            float x = transform.position.x + (m_fCrashTargetX - transform.position.x) * Time.deltaTime * 10;
            float y = transform.position.y + Time.deltaTime * 1000 * m_fCrashDirY;

            transform.position = new Vector3(x, y, transform.position.z);

            transform.Rotate(new Vector3(0, 0, 2000 * Time.deltaTime));

            // Crashing ends by destroying the penguin once it falls below the jump start height or
            // rises above the screen.
            if (y < GameData.START_JUMP_Y || y > GameData.SCREEN_HEIGHT) {
                DestroyObject(this.gameObject);
            }
        }
	}

    void OnCollisionEnter(Collision collision) {
        // Catchable fish count only while not crashing and only once, through the fish's
        // isCollision flag; the fish is then reparented 65 units behind the penguin and kept in
        // m_fish.
        if (m_bCrash == false && collision.collider.tag == "Fish1") {
            Fish fish = collision.collider.GetComponent<Fish>();

            if (fish != null && fish.isCollision == false) {
                fish.isCollision = true;

                fish.Stop();

                BaseSingleton<GameData>.Instance.GetFishCount_0++;

                GameData.CreateCoin(collision.contacts[0].point);

                GameData.AddPoint(fish.transform.localPosition, Define.FISH_SINGLE_POINT);

                m_fish = collision.transform;

                collision.transform.parent = transform;
                collision.transform.localPosition = new Vector3(-65, 0, 0);
            }
        }

        if (m_bCrash == false && collision.collider.tag == "Fish2") {
            Fish fish = collision.collider.GetComponent<Fish>();

            if (fish != null && fish.isCollision == false) {
                fish.isCollision = true;
                fish.Stop();

                BaseSingleton<GameData>.Instance.GetFishCount_1++;

                GameData.CreateCoin(collision.contacts[0].point);

                // Double fish score grows with the wave, e.g. wave 2 gives three times
                // FISH_DOUBLE_POINT.
                GameData.AddPoint(fish.transform.localPosition, Define.FISH_DOUBLE_POINT * (BaseSingleton<GameData>.Instance.CurrentWave + 1));

                m_fish = collision.transform;
                
                collision.transform.parent = transform;
                collision.transform.localPosition = new Vector3(-65, 0, 0);
            }
        }

        if (collision.collider.tag == "Fish3") {
            Fish_3 fish = collision.collider.GetComponent<Fish_3>();

            // Whether this hit counts is decided by the fish from the penguin's index; each
            // counted hit adds danger and ink, and a danger count of 10 or more ends the game.
            if (fish != null && fish.isDuplicated(m_index) == false) {
                fish.isCollision = true;

                BaseSingleton<GameData>.Instance.GetFishCount_2++;

                GameData.GAME_VIEW.AddDangerCount();

                GameData.AddDisPoint(fish.transform.localPosition);

                // Random.Range with ints gives 50 to 99, so the penguin is thrown upward toward a
                // point to the right of the fish.
                Crash(collision.transform.position.x + Random.Range(50, 100), 1, collision.contacts[0].point);

                GameData.GAME_VIEW.AddInk();

                SoundManager.Instance.Play(GameSound.UNCLE_OCTOPUS_RISE);

                if (BaseSingleton<GameData>.Instance.CurrentWaveDangerCount >= 10) {
                    GameData.GAME_VIEW.GameOver(false);
                }
            }
        }

        // Only a penguin carrying no fish is hit by the mother; the short delay lets her attack
        // animation start before the penguin is knocked downward.
        if(collision.collider.tag == "Mother" && m_fish == null) {
            tk2dSpriteAnimator animator = collision.gameObject.GetComponent<tk2dSpriteAnimator>();

            animator.Play("attack");

            StartCoroutine(delayMamaAttack(animator, collision.contacts[0].point));
        }
    }

    IEnumerator delayMamaAttack(tk2dSpriteAnimator animator, Vector3 point) {
        yield return new WaitForSeconds(0.05f);

        Crash(Random.Range(-100, 100), -1, gameObject.transform.position);

        SoundManager.Instance.Play(GameSound.MAMA_HIT);

        yield return new WaitForSeconds(0.1f);

        animator.Play("idle");
    }

    public void Fly(int index) {
        m_index = index;
        m_bFly = true;

        BaseSingleton<GameData>.Instance.PenguinCount++;
    }

    public void Crash(float targetX, int dirY, Vector3 collisionPoint) {
        m_fCrashTargetX = targetX;
        m_fCrashDirY = dirY;

        // Clearing the fly flag stops the flight branch, so a crashing penguin is not removed at
        // the fly end line.
        m_bFly = false;
        m_bCrash = true;

        GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect_Crash"), new Vector3(collisionPoint.x, collisionPoint.y, GameData.LAYER_EFFECT), Quaternion.Euler(Vector3.zero));
        effect.transform.parent = GameData.GAME_VIEW.transform;

        tk2dAnimatedSprite particle = effect.GetComponent<tk2dAnimatedSprite>();
        // The effect removes itself through destroyAnimation when its animation completes.
        particle.animationCompleteDelegate = destroyAnimation;
    }

    void destroyAnimation(tk2dAnimatedSprite sprite, int clipId) {
        DestroyObject(sprite.gameObject);
    }
}

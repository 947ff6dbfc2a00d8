/*
 * Plays the defeat cutscene each time the component is enabled and undoes its scene changes when
 * it is disabled. CinemaCoroutine2 first runs the game fast until the wave's zombies are gone. It
 * then sends the caged zombies at the inner attack line and breaks the outer wall, then the inner
 * wall, with sound and camera shake. Next it scatters the zombies over the tiles and reveals the
 * hand sprites with screams. Last, it sends Create_GameOver_Popup with result fail and fades the
 * white sprite. Time.timeScale is global state that the cutscene changes several times, so
 * OnDisable sets it back to 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EndingCinema : MonoBehaviour
{
    public GameObject outerWall;
    public GameObject innerWall;
    public GameObject outerWallDamaged;
    public GameObject innerWallDamaged;
    public GameObject outerDestroyEffect;
    public GameObject innerDestroyEffect;
    public UIPanel uiPanel;
    public UISprite whiteSprite;
    public UISprite blackSprite;
	public List<UISprite> handEffectSprite;
    public GameObject innerAttakLine;
    
    void Awake()
    {
    }

    /// <summary>
    /// Each enable starts a new run; the reset in OnDisable means a replay begins with the walls
    /// intact.
    /// </summary>
    void OnEnable() {
        StartCoroutine(CinemaCoroutine2());
    }
    
    void OnDisable()
    {
        outerWall.SetActive(true);
        innerWall.SetActive(true);
        outerWallDamaged.SetActive(false);
        innerWallDamaged.SetActive(false);
        outerDestroyEffect.SetActive(false);
        innerDestroyEffect.SetActive(false);
        
        this.uiPanel.alpha = 1f;
        this.whiteSprite.alpha = 0f;
        this.blackSprite.alpha = 0f;
        
        foreach(UISprite handSprite in handEffectSprite) {
            handSprite.gameObject.SetActive(false);
        }
        // Time.timeScale is restored here because a run stopped partway may have left it at 4 or
        // 0.5.
        StopAllCoroutines();
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Share mode hides every hand sprite; otherwise all of them are shown at once, not one by one
    /// as in the cutscene.
    /// </summary>
    public void SetShareMode(bool shareMode) {
        if(shareMode) {
            foreach(UISprite handSprite in handEffectSprite) {
                handSprite.gameObject.SetActive(false);
            }
        } else {
            foreach(UISprite handSprite in handEffectSprite) {
                handSprite.gameObject.SetActive(true);
            }
        }
    }
    
    private void On_ZombieAnimationController_Attack(Notification notification)
    {
    }

    private IEnumerator CinemaCoroutine2() {
        // The panel stays hidden for the whole cutscene and is set back to 1 just before the
        // game-over popup.
        this.uiPanel.alpha = 0f;
        
        var zombieManager = SceneSingleton<ZombieManager>.Instance;
        var onWayZombieList = zombieManager.ZombiesOnWaveList;
        // A null list ends the cutscene here, with the panel still hidden and no popup sent.
        if(onWayZombieList == null) yield break;
        // Started by name so that one StopCoroutine call with that name can end both sound loops
        // later.
        StartCoroutine("PlayZombieSoundCoroutine", EGameSceneSound.Zombie2);
        StartCoroutine("PlayZombieSoundCoroutine", EGameSceneSound.Zombie3);
        if(onWayZombieList.Count > 0) {
            // Runs the rest of the wave at four times speed; the loop polls the live list each
            // frame until other code empties it.
            Time.timeScale = 4f;
            while(onWayZombieList.Count > 0) { 
                yield return null;
            }
            Time.timeScale = 1f;
        }

        var zombieInCageList = zombieManager.ZombiesInCageList;
        if(zombieInCageList == null) yield break;
        // Each caged zombie has its coroutines stopped, walks to a random attack-line point over 5
        // to 6 seconds, and becomes a camera target.
        for(int i = 0; i < zombieInCageList.Count; i++) {
            var zombie = zombieInCageList[i];

            zombie.StopAllCoroutines();
            zombie.TimeScale = 1f;
            // Integer Random.Range excludes its upper bound, so with 3 children the index is 0, 1
            // or 2; the line needs at least one child.
            var targetPosition = innerAttakLine.transform.GetChild(UnityEngine.Random.Range(0, innerAttakLine.transform.childCount));
            zombie.StopAllCoroutines();
            zombie.PlayAnimation<Vector3>(zombie.moveWorldFunc, new TransformData<Vector3>(zombie.transform.position, targetPosition.position, UnityEngine.Random.Range(5f, 6f)));
            SceneSingleton<CameraEffectController>.Instance.AddTarget(zombie.gameObject);
        }
        SceneSingleton<CameraEffectController>.Instance.ZoomIn();
        // From here, at timeScale 1, the outer wall falls after 1 s, Attack plays 5 s later, and
        // the inner wall falls 0.5 s after that.
        yield return new WaitForSeconds(1f);

        outerWall.SetActive(false);
        outerWallDamaged.SetActive(true);
        outerDestroyEffect.SetActive(true);
        GameSceneSound.Instance.PlaySound(EGameSceneSound.DestroyTower);
        SceneSingleton<CameraEffectController>.Instance.Shake(80f);
        
        yield return new WaitForSeconds(5f);
        for(int i = 0; i < zombieInCageList.Count; i++) {
            var zombie = zombieInCageList[i];
            zombie.animator.Play("Attack");
        }
        yield return new WaitForSeconds(0.5f);

        innerWall.SetActive(false);
        innerWallDamaged.SetActive(true);
        innerDestroyEffect.SetActive(true);
        GameSceneSound.Instance.PlaySound(EGameSceneSound.DestroyTower);
        SceneSingleton<CameraEffectController>.Instance.Shake(60f);
        
        yield return new WaitForSeconds(1f);
        
        var tileManager = SceneSingleton<TileManager>.Instance;
        var tileList = tileManager.GetAllTiles();
        for(int i = 0; i < zombieInCageList.Count; i++) {
            var zombie = zombieInCageList[i];
            // The tile list must not be empty; each zombie walks toward a random tile over 10 to
            // 20 seconds.
            var tileTarget = tileList[Random.Range(0, tileList.Count)].transform;
            zombie.animator.Play("Idle");
            zombie.PlayAnimation<Vector3>(zombie.moveWorldFunc, new TransformData<Vector3>(zombie.transform.position, tileTarget.position, Random.Range(10f, 20f)));    
        }
        
        yield return new WaitForSeconds(1f);
        
        var tbw = TransformBehaviour.GetTransformBehaviour(whiteSprite.gameObject);
        var tbb = TransformBehaviour.GetTransformBehaviour(blackSprite.gameObject);
        // Both fade behaviours are set to ignore time scale before timeScale drops to 0.5 below.
        tbw.ignoreTimeScale = true;
        tbb.ignoreTimeScale = true;
        blackSprite.alpha = 1f;
        
        // Ends both sound loops, then stops any zombie sound they have already started.
        StopCoroutine("PlayZombieSoundCoroutine");
        SoundManager.StopGameSceneSound(EGameSceneSound.Zombie2);
        SoundManager.StopGameSceneSound(EGameSceneSound.Zombie3);
		// 효과음 실행
		for(int i = 0; i < handEffectSprite.Count; i++) {
			// Sprites appear 0.5 s apart, each with one of two scream sounds picked evenly, since
			// Range(0, 2) yields 0 or 1.
			var handSprite = handEffectSprite[i];
			handSprite.gameObject.SetActive(true);
			int rand = UnityEngine.Random.Range(0, 2);
			if(rand == 0) {
		        GameSceneSound.Instance.PlaySound(EGameSceneSound.DiePeople1);
			} else {
		        GameSceneSound.Instance.PlaySound(EGameSceneSound.DiePeople2);
			}
			yield return new WaitForSeconds(0.5f);
		}
        
        // WaitForSeconds counts scaled time, so 0.5 s at timeScale 0.5 lasts about one real
        // second.
        Time.timeScale = 0.5f;
        yield return new WaitForSeconds(0.5f);
        Time.timeScale = 1f;

        this.uiPanel.alpha = 1f;
        
        var userInfo = new Dictionary<string, object>();
        userInfo.Add("result", "fail");
        // The popup is asked for with result fail, and the white fade from 1 to 0 over 0.5 s
        // starts right after.
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Create_GameOver_Popup, userInfo);
        tbw.PlayAnimation<float>(tbw.alphaFunc, new TransformData<float>(1f, 0f, 0.5f)/*duration*/);

		StopCoroutine("PlayZombieSoundCoroutine");
        yield break;
    }
    
    /// <summary>
    /// Waits are multiplied by the current timeScale; at timeScale 4 a drawn 2 s becomes 8 scaled
    /// seconds, still about 2 real seconds.
    /// </summary>
    private IEnumerator PlayZombieSoundCoroutine(object obj) {
		var sound = (EGameSceneSound)obj;
        yield return new WaitForSeconds(Random.Range(0f, 1f) * Time.timeScale);
        while(true) {
            SoundManager.PlayGameSceneSound(sound);
            yield return new WaitForSeconds(Random.Range(1f, 3f) * Time.timeScale);
        }
    }
    
    /// <summary>
    /// After 2 s, it waits for the left mouse button to be held and then sets timeScale to 4.
    /// </summary>
    private IEnumerator SkipCoroutine() {
        yield return new WaitForSeconds(2f);
        while(true) {
            if(Input.GetMouseButton(0)) {
                Time.timeScale = 4f;
                break;
            }
            yield return null;
        }
    }
}

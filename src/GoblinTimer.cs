/*
 * Runs the goblin countdown in a puzzle: Init splits the total time into equal intervals and
 * spawns the goblin and its effects, then StartGoblinTimer drains a bar over one interval while
 * the goblin animates. An empty bar issues a roadblock penalty and starts the next interval,
 * repeating until gameFinished is set or the coroutine is stopped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GoblinTimer : MonoBehaviour
{
    private Puzzle _puzzle;
    private float _timerIntervals;
    private Coroutine _currentTimer;
    private Animator _goblinAnimation;
    public bool gameFinished;
    public CameraShake camerashake;
    private ParticleSystem roadblockCrumble;
    private ParticleSystem spearParticle;
    private ParticleSystem goblinFall;
    private RuntimeAnimatorController _controller;

    public void Init(float time, int points, Puzzle puzzle)
    {
        _puzzle = puzzle;
        // Example: 60 seconds over 4 points gives a 15-second interval per bar.
        _timerIntervals = time/points;
        StartCoroutine(InitGoblin());
    }

    public IEnumerator InitGoblin()
    {
        GameObject goblin = Instantiate(ParseModule.AssetLibrary.Load<GameObject>("GameGoblin"));
        GameObject particle = Instantiate(Resources.Load<GameObject>("RoadblockCrumble"));
        GameObject fallParticle = Instantiate(Resources.Load<GameObject>("Particle FX/GoblinFall"));
        _controller = ParseModule.AssetLibrary.Load<RuntimeAnimatorController>("GoblinGame");


        yield return null; yield return null;
        
        Instantiate(Resources.Load<GameObject>("SpearSpin"));
        GameObject spearParticleMark = GameObject.Find("SpearSpin(Clone)");
        spearParticle = spearParticleMark.GetComponent<ParticleSystem>();

        Material spearMaterial = ParseModule.AssetLibrary.Load<Material>("SpearParticle");

        spearParticle.GetComponent<ParticleSystemRenderer>().material = spearMaterial;
        spearParticle.transform.GetChild(0).GetComponent<ParticleSystemRenderer>().material = spearMaterial;


        goblinFall = fallParticle.GetComponent<ParticleSystem>();
        particle.transform.position = new Vector3(0f, 2.5f, 2f);
        roadblockCrumble = particle.GetComponent<ParticleSystem>();
        float goblinScale = 0.65f;


        goblin.transform.localScale = new Vector3(goblinScale, goblinScale, goblinScale);
        float worldY = -2.57f;
        // Shifts the goblin 0.25 units per grid row away from 5: a grid 7 rows high gives -2.57 -
        // 0.5 = -3.07.
        worldY = (5 - Grid.GridSize.y) * 0.25f + worldY;

        Vector3 worldPoint = new Vector3(0f, worldY, -3f);
        goblin.transform.position = worldPoint;

        // Grab spearParticle and make it a child of of spear
        if (ThemeMediator.Current == ThemeMediator.Theme.Christmas)
        {
            // Under the Christmas theme the particle goes on the object named Cane, otherwise on
            // Spear; the goblin animator is chosen by the same check below.
            spearParticleMark.transform.parent = GameObject.Find("Cane").transform;
        }
        else
        {
            spearParticleMark.transform.parent = GameObject.Find("Spear").transform;
        }
        
        spearParticleMark.transform.localPosition = Vector3.zero;
        
        if (ThemeMediator.Current == ThemeMediator.Theme.Christmas)
        {
            _goblinAnimation = goblin.transform.Find("Goblin_Christmas(Clone)").GetComponent<Animator>();
        }
        else
        {
            _goblinAnimation = goblin.transform.Find("Goblin(Clone)").GetComponent<Animator>();
        }
        
        _goblinAnimation.runtimeAnimatorController = _controller;
        _goblinAnimation.SetTrigger("idle");

        fallParticle.transform.position = new Vector3(goblin.transform.position.x, goblin.transform.position.y,
            goblin.transform.position.z + 2f);
    }

    public void StartGoblinTimer()
    {
        _currentTimer = StartCoroutine(GoblinTimerStart());
    }

    private IEnumerator GoblinTimerStart()
    {
        // Read once per interval; if the state is not a GameState the bar is still timed but never
        // drawn.
        GameState state = UserInterface.System.StateMachine.State as GameState;
        float time = _timerIntervals;

        // The attack starts 3.5 seconds before the bar empties and the spear particle 1.7 seconds
        // later: a 15-second interval attacks at 11.5 s, fires the particle after 13.2 s and
        // penalizes at 15 s.
        float playTime = time - 3.5f;
        if (time > _puzzle.lastTime)
        {
            playTime = 0f;
        }
        
        float rate = 1f / time;
        float barValue = 1f;
        
        float traceTime = 0f;
        
        bool triggered = false;
        bool particleTriggered = false;
        
        // Intervals under 7 seconds, or a playTime forced to 0, only laugh and skip both the
        // attack and the particle.
        if (playTime < 3.5f)
        {
            _goblinAnimation.SetTrigger("laugh");
            triggered = true;
            particleTriggered = true;
        }
        
        while (barValue > 0f && !gameFinished)
        {
            // The bar falls from 1 at 1/time per second, so it empties after about one interval.
            barValue -= Time.deltaTime * rate;
            traceTime += Time.deltaTime;
            if (traceTime >= playTime && !triggered)
            {
                _goblinAnimation.SetTrigger("attack");
                AudioPool.Instance.PlayGoblinLaughSound();
                triggered = true;
            }

            if (traceTime> playTime + 1.7f && !particleTriggered)
            {
                spearParticle.Play();
                particleTriggered = true;
            }

            if (state != null)
            {
                state.UpdateGoblinBar(barValue);
            }

            yield return null;
        }
        // Reached also when gameFinished ends the loop, which the penalty checks first.
        ProcessGoblinPenalty();
    }

    private void ProcessGoblinPenalty()
    {
        if (gameFinished)
        {
            return;
        }
        
        roadblockCrumble.Play();
        AudioPool.Instance.PlaySound(Audio.GetClip("pathBreak"));
        StartCoroutine(ShakeCam());
        _puzzle.IssueRoadblockPenalty();
		_goblinAnimation.SetTrigger("idle");
        // Chains the next interval and replaces _currentTimer with the new coroutine.
        StartGoblinTimer();
        AudioPool.Instance.PlayGoblinLaughSound();
    }

    private IEnumerator ShakeCam()
    {
        camerashake.StartShake(0.05f,0.035f);
        yield return new WaitForSeconds(0.5f);
        camerashake.EndShake(0.05f);
    }

    /// <summary>
    /// Restarts early with a full bar and no penalty, clearing the spear effect first.
    /// </summary>
    public void ResetGoblinTimer()
    {
        _goblinAnimation.SetTrigger("idle");
        spearParticle.Clear();
        spearParticle.Stop();
        AudioPool.Instance.PlayGoblinPainSound();
        StopCoroutine(_currentTimer);
        StartGoblinTimer();
    }

    /// <summary>
    /// The null check covers calls made before StartGoblinTimer.
    /// </summary>
    public void StopGoblinCoroutine()
    {
        if (_currentTimer != null)
        {
            StopCoroutine(_currentTimer);
        }
    }

    /// <summary>
    /// Plays only the defeat animation, particle and sounds; the countdown is not stopped here.
    /// </summary>
    public void GoblinFall()
    {
        _goblinAnimation.SetTrigger("fall");
        goblinFall.Play();
        AudioPool.Instance.PlayGoblinDefeatSound();
        AudioPool.Instance.PlaySound(Audio.GetClip("logExplode"));
        AudioPool.Instance.PlayGoblinPainSound();
    }
}

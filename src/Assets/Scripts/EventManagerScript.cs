/*
 * Runs the in-game HUD and game flow. Start resets the static scores, hides the pause, game-over
 * and win panels and hooks the pause input, and Update watches GameManager's win and game-over
 * flags, moves the crosshair and refreshes the score, time, lives and bullet text each frame.
 * Pause and Win are coroutines that fade their panels, and Pause also freezes time and disables
 * the gameplay actions in iars. Retry resets state and asks SpawnManager and EnemyPool to restart,
 * while ReturnToMainMenu saves the high score and best time before loading scene 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using System.Collections;

public class EventManagerScript : MonoBehaviour
{
    public InputActionReference iarPause;    // For testing
    public InputActionReference[] iars;
    private SpawnManager sm;
    private EnemyPool ep;

    public Animator fade;

    public GameObject pauseMenu;
    public GameObject gameOverUI;
    public GameObject WinUI;
    public RectTransform crosshair;

    public Text scoreUI;
    public Text highScoreUI;
    public Text timeUI;
    public Text bestTimeUI;
    public Text LivesUI;
    public Text RoundsUI;
    public Text deathCountUI;

    /// <summary>
    /// Static so other scripts can change them directly; Start resets them for each new scene.
    /// </summary>
    public static int score;
    public static int timeScore;
    public static int playerLives;
    public static int deathCount;

    private int highScore;   // Should persist through multiple "Retry" plays
    private int bestTimeScore;   // Should persist through multiple "Retry" plays
    [HideInInspector]
    public static bool isGamePaused;
    [HideInInspector]
    public static bool isPlayerAlive;

    private SaveSystem saveSystem;

    public MessageBox respawnPrompt;

    private float timer2;
    /// <summary>
    /// Set once the win or game-over branch in Update has run, so each runs only once; Retry clears
    /// it.
    /// </summary>
    private bool flag;
    private Coroutine pauseFade;    // The pause menu's running fade, stopped when Pause comes again

    private void Start()
    {
        Cursor.visible = false;

        playerLives = GameManager.gameMode.playerLives;

        gameOverUI.SetActive(false);
        WinUI.SetActive(false);
        pauseMenu.SetActive(false);

        isGamePaused = false;
        isPlayerAlive = true;

        if (GameManager.gameMode.playerLives == -1)
        {
            LivesUI.text = "Lives: ∞";
        }

        if (GameManager.gameMode.numBullets == -1)
        {
            RoundsUI.text = "Rounds: ∞";
        }
        
        if (!GameManager.softDeath)
        {
            deathCountUI.gameObject.SetActive(false);
        }

        score = 0;
        highScore = 0;
        timeScore = 0;
        bestTimeScore = 0;
        deathCount = 0;
        timer2 = 0;
        timeUI.text = "00 : 00";
        bestTimeUI.text = "00 : 00";

        saveSystem = FindObjectOfType<SaveSystem>();
        ep = FindObjectOfType<EnemyPool>();

        // Pause(false) sets timeScale to 1, enables every iars action and fades the pause panel's
        // alpha out over 0.3 s before deactivating it.
        pauseFade = StartCoroutine(Pause(false));
        // Win(false) makes the win panel's image and texts fully transparent, so a later Win(true)
        // fades them in from zero.
        StartCoroutine(Win(false));
        flag = false;

        // Hides the fade overlay after half a second of scaled time.
        StartCoroutine(DisableFadeObject());

        // Unsubscribed in OnDestroy; the handler runs on the action's started phase.
        iarPause.action.started += PauseHandler;
        iarPause.action.Enable();
    }

    private void OnDestroy()
    {
        iarPause.action.started -= PauseHandler;
        iarPause.action.Disable();
    }

    private IEnumerator DisableFadeObject()
    {
        yield return new WaitForSeconds(0.5f);
        fade.gameObject.SetActive(false);
    }

    void Update()
    {
        // The win check comes first, so if both flags are set in the same frame only the win path
        // runs.
        if (GameManager.winCondition && !flag)
        {
            StartCoroutine(Win(true));
            flag = true;
        }
        else if (GameManager.gameOver && !flag)
        {
            gameOverUI.SetActive(true);
            crosshair.gameObject.SetActive(false);
            Cursor.visible = true;
            flag = true;
        }

        crosshair.position = Mouse.current.position.ReadValue();

        UpdateScoreUI();
        UpdateTimeUI();
        UpdateLivesUI();
        UpdateRoundsUI();
    }

    void UpdateScoreUI()
    {
        if (isPlayerAlive)
        {
            // While the player is dead both labels keep their last values.
            if (score > highScore)
                highScore = score;

            scoreUI.text = score.ToString();
            highScoreUI.text = highScore.ToString();
        }
    }
    void UpdateTimeUI()
    {
        if (isPlayerAlive && !GameManager.winCondition)
        {
            int minutes = 0;
            int seconds = 0;

            // Ticks timeScore once per full second; resetting to 0 discards the time past 1
            // instead of carrying it over.
            timer2 += Time.deltaTime;
            if (timer2 >= 1)
            {
                timer2 = 0;
                timeScore++;

                // Example: timeScore 75 gives minutes 1 and seconds 15, shown as "01 : 15".
                minutes = timeScore / 60;
                seconds = timeScore % 60;

                timeUI.text = ((minutes < 10) ? "0" + minutes : minutes.ToString()) + " : " + ((seconds < 10) ? "0" + seconds : seconds.ToString());

                // Only when the saved mode's numEnemies is negative does the best time follow the
                // largest timeScore; Win keeps the smallest nonzero time instead.
                if (saveSystem.currentGameMode.numEnemies < 0)
                {
                    if (timeScore > bestTimeScore)
                    {
                        bestTimeScore = timeScore;
                        bestTimeUI.text = timeUI.text;
                    }
                }
            }

            
        }
    }

    void UpdateLivesUI()
    {
        // Updates only for a positive limit, so -1 keeps the ∞ text set in Start.
        if (GameManager.gameMode.playerLives > 0)
        {
            LivesUI.text = "Lives: " + playerLives;
        }
        if (deathCountUI.gameObject.activeSelf)
        {
            deathCountUI.text = "Deaths: " + deathCount;
        }
    }

    void UpdateRoundsUI()
    {
        // Updates only for a positive limit, so -1 keeps Start's ∞ text; the label here reads
        // "Bullets" rather than "Rounds".
        if (GameManager.gameMode.numBullets > 0)
        {
            RoundsUI.text = "Bullets: " + BulletManager.count;
        }
    }

    void PauseHandler(InputAction.CallbackContext ctx)
    {
        // Ignored after a win or a game over, so the pause menu can't open over those panels.
        if (!GameManager.winCondition && !GameManager.gameOver)
        {
            isGamePaused = !isGamePaused;

            // Stops a fade still running from the previous press, so two Pause coroutines never
            // both set timeScale and alpha.
            if (pauseFade != null)
                StopCoroutine(pauseFade);
            pauseFade = StartCoroutine(Pause(isGamePaused));
        }
    }

    public void RespawnPrompt()
    {
        // No prompt at 0 lives; -1, used for unlimited lives, still shows it.
        if (playerLives != 0)
        {
            // The last entry of iars is taken as the respawn action, and its first two bindings
            // are shown.
            InputAction IA = iars[iars.Length - 1];
            string txt = "Press '" + IA.GetBindingDisplayString(0) + " / " + IA.GetBindingDisplayString(1) + "' (Gamepad) to Respawn";

            respawnPrompt.Show(txt);
        }
    }
    
    // Optional
    public void Retry()
    {
        respawnPrompt.Hide();

        Cursor.visible = false;
        crosshair.gameObject.SetActive(true);
        flag = false;

        score = 0;
        timer2 = 0;                // timeScore is reset by PlayerRespawn
        timeUI.text = "00 : 00";

        // SpawnManager is looked up on the first retry and reused afterwards.
        if (sm == null)
        {
            sm = FindObjectOfType<SpawnManager>();
        }

        sm.PlayerRespawn();
        ep.ResetGame();

        playerLives = GameManager.gameMode.playerLives;

        GameManager.gameOver = false;
        GameManager.winCondition = false;

        gameOverUI.SetActive(false);

        // Resets the win panel to transparent and hides it, ready for the next win.
        StartCoroutine(Win(false));
    }
    
    public void ReturnToMainMenu()
    {
        
        // The fade object was disabled shortly after Start, so it is reactivated before animating.
        fade.gameObject.SetActive(true);
        fade.SetBool("fadeOut", true);

        StartCoroutine(WaitAndReturnToMainMenu());
    }

    private IEnumerator Win(bool outsideStart)
    {
        if (outsideStart)
        {
            // && binds tighter than ||, so this records a time that beats a nonzero best, or any
            // time when no best exists yet. Example: a best of 90 and a run of 70 updates the
            // record.
            if (timeScore < bestTimeScore && timeScore != 0 || bestTimeScore == 0)
            {
                bestTimeScore = timeScore;
                bestTimeUI.text = timeUI.text;
            }
            

            UpdateScoreUI();
            saveSystem.SetSaveData(highScore, bestTimeScore);

            WinUI.SetActive(true);
            crosshair.gameObject.SetActive(false);
            Cursor.visible = true;

            Image image = WinUI.GetComponent<Image>();
            Text[] text = WinUI.GetComponentsInChildren<Text>();

            // Buttons stay non-interactable until the fade loop ends.
            Selectable[] sel = WinUI.GetComponentsInChildren<Selectable>();
            foreach (Selectable s in sel)
            {
                s.interactable = false;
            }

            float transitionLength = 1f;
            float tlr = 1f / transitionLength;
            for (float t = 0 ; t < transitionLength; t += Time.unscaledDeltaTime)
            {
                // Color.Lerp clamps its factor, and the factor here stays at or below 0 until t
                // passes 0.3, so the background only then darkens toward half-transparent black;
                // the texts reach white once t*2 hits 1, at t 0.5.
                image.color = Color.Lerp(image.color, new Color(0f, 0f, 0f, 0.5f), (t - transitionLength * 0.3f) * 2f);

                foreach (Text text1 in text)
                {
                    text1.color = Color.Lerp(text1.color, new Color(1f, 1f, 1f, 1f), t * tlr * 2f);
                }
                // Only the first pass, at t 0, waits a full second before the fade steps begin.
                if (t == 0f)
                {
                    yield return new WaitForSeconds(1f);
                }
                else
                {
                    yield return null;
                }
            }

            foreach (Selectable s in sel)
            {
                s.interactable = true;
            }
        }
        else
        {
            WinUI.SetActive(true);
            Image image = WinUI.GetComponent<Image>();
            Text[] text = WinUI.GetComponentsInChildren<Text>();

            image.color = new Color(0f, 0f, 0f, 0f);

            foreach (Text text1 in text)
            {
                text1.color = new Color(1f, 1f, 1f, 0f);
            }
            WinUI.SetActive(false);
        }
    }

    private IEnumerator Pause(bool doPause)
    {
        if (pauseMenu != null)
        {
            if (doPause)
            {
                // With timeScale at 0 the fade below still advances, because it counts unscaled
                // time.
                Time.timeScale = 0f;
                foreach (InputActionReference m in iars)
                {
                    m.action.Disable();
                }

                pauseMenu.SetActive(true);
                Cursor.visible = true;
                crosshair.gameObject.SetActive(false);
            }
            else
            {
                Time.timeScale = 1f;
                foreach (InputActionReference m in iars)
                {
                    m.action.Enable();
                }

                Cursor.visible = false;
                crosshair.gameObject.SetActive(true);
            }

            // The first Selectable found gets focus once the pause fade finishes.
            Selectable sel = pauseMenu.GetComponentInChildren<Selectable>();
            CanvasGroup cgrp = pauseMenu.GetComponent<CanvasGroup>();

            float transitionTime = 0.3f;
            float localTimer = 0;
            // Example: at localTimer 0.15 the alpha is 0.5 either way; the last pass can overshoot
            // 0.3, so the block after the loop sets the final alpha exactly.
            while (localTimer <=  transitionTime)
            {
                if (doPause)
                {
                    cgrp.alpha = localTimer / transitionTime;
                }
                else
                {
                    cgrp.alpha = 1 - (localTimer / transitionTime);
                }
                yield return null;
                localTimer += Time.unscaledDeltaTime;
            }

            if (doPause)
            {
                cgrp.interactable = true;
                cgrp.alpha = 1f;
                sel.Select();
            }
            else
            {
                cgrp.interactable = false;
                cgrp.alpha = 0f;
                pauseMenu.SetActive(false);
            }

        }
    }

    private IEnumerator WaitAndReturnToMainMenu()
    {
        // Saves before a half-second wait that counts unscaled time, so it also finishes when
        // opened from the pause menu; timeScale is restored before scene 0 loads.
        saveSystem.SetSaveData(highScore, bestTimeScore);

        for (float t = 0f; t < 0.5f; t += Time.unscaledDeltaTime)
        {
            yield return null;
        }

        Time.timeScale = 1f;
        SceneManager.LoadScene(0);
    }
}

/*
 * Sends game events to Firebase Analytics: level start, level up, score and level end at game
 * over, screen changes, control scheme changes and uses of the swap and bomb features. Handlers
 * are attached in OnEnable and removed in OnDisable. Several handlers read the values they log
 * from AppDataManager, ScoreManager or LevelManager when the event fires, not from the event
 * arguments.
 */
using UnityEngine;
using Firebase.Analytics;

public class AnalyticsManager : MonoBehaviour
{
    private void OnEnable()
    {
        EventManager.Current.OnBeginGameStart += OnBeginGameStartHandler;
        EventManager.Current.OnHighestLevelIncreased += OnHighestLevelIncreasedHandler;
        EventManager.Current.OnBeginGameOver += OnBeginGameOverHandler;
        EventManager.Current.OnViewChanged += OnViewChangedHandler;
        EventManager.Current.OnControlSchemeChanged += OnControlSchemeChangedHandler;
        EventManager.Current.OnFeatureSwapNext += OnFeatureSwapNextHandler;
        EventManager.Current.OnFeatureBombExploded += OnFeatureBombExplodedHandler;
    }

    private void OnDisable()
    {
        EventManager.Current.OnBeginGameStart -= OnBeginGameStartHandler;
        EventManager.Current.OnHighestLevelIncreased -= OnHighestLevelIncreasedHandler;
        EventManager.Current.OnBeginGameOver -= OnBeginGameOverHandler;
        EventManager.Current.OnViewChanged -= OnViewChangedHandler;
        EventManager.Current.OnControlSchemeChanged -= OnControlSchemeChangedHandler;
        EventManager.Current.OnFeatureSwapNext -= OnFeatureSwapNextHandler;
        EventManager.Current.OnFeatureBombExploded -= OnFeatureBombExplodedHandler;
    }

    void OnFeatureBombExplodedHandler(MultiBlockEventArgs e)
    {
        // Logs the number of blocks carried by the event as the value of a single integer
        // parameter.
        FirebaseAnalytics.LogEvent("event_feature_bomb", "num_block_destroyed", e.Blocks.Count);
    }

    void OnFeatureSwapNextHandler(FeatureSwapNextEventArgs e)
    {
        // The group name from the event is logged under the "previous_block" parameter.
        FirebaseAnalytics.LogEvent("event_feature_swap_next", "previous_block", e.GroupName);
    }

    void OnBeginGameStartHandler(System.EventArgs e)
    {
        // The starting level is read from persisted app data and sent as a string level name.
        int initialLevel = AppDataManager.AppData.initialLevel;

        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelStart,
                                    new Parameter(FirebaseAnalytics.ParameterLevelName, initialLevel.ToString()));
    }

    void OnHighestLevelIncreasedHandler(HighestLevelIncreasedEventArgs e)
    {
        // Level up sends the level as a long, while the game over events below send the level as a
        // string.
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelUp,
                                    new Parameter(FirebaseAnalytics.ParameterLevel, (long)e.Level));
    }

    void OnBeginGameOverHandler(MultiBlockEventArgs e)
    {
        // Score and level are read from their managers at the moment game over begins.
        int score = ScoreManager.Current.score;
        int level = LevelManager.Current.level;

        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventPostScore,
            new Parameter(FirebaseAnalytics.ParameterScore, (long)score),
            new Parameter(FirebaseAnalytics.ParameterLevel, level.ToString()));

        // The success parameter is always the literal "N/A".
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelEnd,
            new Parameter(FirebaseAnalytics.ParameterLevelName, level.ToString()),
            new Parameter(FirebaseAnalytics.ParameterSuccess, "N/A"));
    }

    void OnViewChangedHandler(ViewChangedEventArgs e)
    {
        // The view name is passed as both the screen name and the screen class.
        FirebaseAnalytics.SetCurrentScreen(e.ViewName, e.ViewName);
    }

    void OnControlSchemeChangedHandler(System.EventArgs e)
    {
        // Logs the scheme stored in app data at the time the handler runs.
        FirebaseAnalytics.LogEvent("event_control_scheme_changed", "control_scheme", AppDataManager.AppData.controlScheme.ToString());
    }
}

/*
 * Runs the end-of-level results screen: it shows localized titles, counts the session score and
 * earned credits up from zero, flashes a new-record badge, and advances the exclusive-mix progress
 * bar. SetData must run first, because it fills the shared ScoreData, resets the counter fields
 * and queues the animated steps on the ChainReaction. UpdateScreen then ticks that chain once per
 * frame while `_counterDuration` runs down. UpdateStateContent switches between the logged-in and
 * logged-out Facebook controls, and OnClickButton sends button presses to the public callbacks.
 */
using Hello.ChainReaction;
using System;
using UnityEngine;

public class GameOverScreen : GUIScreenBase {
    private const string LEVEL_TITLE_LOGGED_IN = "Label-Level-Title";
    private const string LABEL_RANKING_TITLE = "Label-Ranking-Title";

    private const string LABEL_RECORD_TITLE = "Label-Level-Record";
    private const string LABEL_SCORE_TITLE = "Label-Level-Score";
    private const string LABEL_CREDS_TITLE = "Label-Level-Creds";

    private const string LABEL_RECORD = "Label-Level-Record-Value";
    private const string LABEL_CREDS = "Label-Level-Creds-Value";
    private const string LABEL_SCORE = "Label-Level-Score-Value";
    private const string LABEL_MIX = "Label-Level-Mix-Value";

    private const string LABEL_MIX_TITLE = "Label-Mix-Title";

    private const string EXCLUSIVE_MIX_PROGRESSBAR = "ExclusiveMixProgressBar";

    private const string LABEL_RANKING_INFO = "Label-Ranking-Info";
    private const string SPRITE_NEW_RECORD = "Sprite-New-Record";

    private const string LABEL_FACEBOOK_INFO = "Label-Facebook-Info";

    private const string BUTTON_EXIT = "Button-Exit";
    private const string BUTTON_PLAY_AGAIN = "Button-Play-Again";
    private const string BUTTON_FACEBOOK_LOGIN = "Button-Facebook-Login";
    private const string BUTTON_FACEBOOK_SHARE = "Button-Facebook-Share";

    /// <summary>
    /// Delays are in seconds. DELAY_LONG starts each count-up and DELAY_QUICK spaces the queued
    /// steps.
    /// </summary>
    private const float DELAY_QUICK = 0.1f;
    private const float DELAY_MEDIUM = 0.6f;
    private const float DELAY_LONG = 1.3f;

    public Action OnClickExit;
    public Action OnClickPlay;
    public Action OnClickLogin;
    /// <summary>
    /// Receives the share message, the image string and the link string, in that order, all taken
    /// from localized keys.
    /// </summary>
    public Action<string, string, string> OnClickShare;

    /// <summary>
    /// The new-record sprite starts at twice this scale and tweens down to it.
    /// </summary>
    private readonly Vector3 BADGE_SCALE = new Vector3(196, 193, 1);

    private enum States {
        BEGIN,
        MIX_ACTIVE,
        NONE,
        RECORD,
        SCORE,
        CREDS,
        MIX,
        READY
    };

    private States _state = States.NONE;

    private ScoreData _scoreData;

    /// <summary>
    /// Holds the queued result animations. Only UpdateScreen advances it.
    /// </summary>
    private ChainReaction _chain = new ChainReaction();
    /// <summary>
    /// Counts down in seconds. Each count-up step resets it to DELAY_LONG, and the steps treat a
    /// value of zero or less as finished.
    /// </summary>
    private float _counterDuration = 0f;
    /// <summary>
    /// `_cachedValue` is the number on screen during a count-up and `_targetValue` is where it
    /// ends. SetData resets both to -1 before queuing new steps.
    /// </summary>
    private float _cachedValue = -1f;
    private float _targetValue = -1f;

    private Color _colorWHITE = new Color(1f, 1f, 1f);
    /// <summary>
    /// Unity colours take channels from 0 to 1, so these 0–255 values are divided by 255.
    /// </summary>
    private Color _colorCYAN = new Color(19f / 255f, 247f / 255f, 239f / 255f);

    /// <summary>
    /// Resets every value label to empty and fills the static titles. The Facebook info, login and
    /// share controls stay hidden until UpdateStateContent knows the login state.
    /// </summary>
    public override void Build() {
        SearchElement<UILabel>(LEVEL_TITLE_LOGGED_IN).text = GlobalizedString("Game-Over-Title");
        SearchElement<UILabel>(LABEL_SCORE_TITLE).text = GlobalizedString("Game-Over-Score-Title");
        SearchElement<UILabel>(LABEL_SCORE_TITLE).text = GlobalizedString("Game-Over-Score-Title");
        SearchElement<UILabel>(LABEL_RECORD_TITLE).text = GlobalizedString("Game-Over-Record-Title");
        SearchElement<UILabel>(LABEL_CREDS_TITLE).text = GlobalizedString("Game-Over-Creds-Title");
        SearchElement<UILabel>(LABEL_SCORE_TITLE).text = GlobalizedString("Game-Over-Score-Title");
        SearchElement<UILabel>(LABEL_RANKING_TITLE).text = GlobalizedString("Game-Over-Ranking-Title");

        SearchElement<UILabel>(LABEL_RANKING_INFO).text = string.Empty;
        SearchElement<UILabel>(LABEL_FACEBOOK_INFO).text = GlobalizedString("Game-Over-Facebook-Info");

        SearchElement<UILabel>(LABEL_SCORE).text = string.Empty;
        SearchElement<UILabel>(LABEL_RECORD).text = string.Empty;
        SearchElement<UILabel>(LABEL_CREDS).text = string.Empty;
        SearchElement<UILabel>(LABEL_MIX).text = string.Empty;

        SearchElement<Transform>(EXCLUSIVE_MIX_PROGRESSBAR).gameObject.SetActiveRecursively(true);
        SearchElement<Transform>(LABEL_MIX_TITLE).gameObject.SetActiveRecursively(true);

        SearchElement<Transform>(LABEL_FACEBOOK_INFO).gameObject.SetActiveRecursively(false);
        SearchElement<Transform>(BUTTON_FACEBOOK_LOGIN).gameObject.SetActiveRecursively(false);
        SearchElement<Transform>(BUTTON_FACEBOOK_SHARE).gameObject.SetActiveRecursively(false);

        base.Build();
    }

    /// <summary>
    /// `_scoreData` is null until SetData runs, and UpdateStateContent dereferences it, so the
    /// refresh is skipped before the first SetData.
    /// </summary>
    public override void EnableScreen() {
        base.EnableScreen();
        if (_scoreData != null) {
            UpdateStateContent();
        }
    }

    /// <summary>
    /// With no intro sequence assigned, the screen completes showing at once.
    /// </summary>
    protected override void ShowStart() {
        if (sequenceBegin != null) {
            sequenceBegin.Play(ShowComplete);
        }
        else {
            ShowComplete();
        }
    }

    /// <summary>
    /// With no outro sequence, the screen completes hiding at once, as ShowStart does.
    /// </summary>
    protected override void HideStart() {
        if (sequenceEnd != null) {
            sequenceEnd.Play(HideComplete);
        }
        else {
            HideComplete();
        }
    }

    /// <summary>
    /// All four buttons share one handler, which tells them apart by GameObject name. DisableInput
    /// must remove the same four.
    /// </summary>
    public override void EnableInput() {
        base.EnableInput();
        AddInteractionElementListener(BUTTON_EXIT, OnClickButton);
        AddInteractionElementListener(BUTTON_PLAY_AGAIN, OnClickButton);
        AddInteractionElementListener(BUTTON_FACEBOOK_SHARE, OnClickButton);
        AddInteractionElementListener(BUTTON_FACEBOOK_LOGIN, OnClickButton);
    }

    public override void DisableInput() {
        base.DisableInput();
        RemoveInteractionElementListener(BUTTON_EXIT, OnClickButton);
        RemoveInteractionElementListener(BUTTON_PLAY_AGAIN, OnClickButton);
        RemoveInteractionElementListener(BUTTON_FACEBOOK_LOGIN, OnClickButton);
        RemoveInteractionElementListener(BUTTON_FACEBOOK_SHARE, OnClickButton);
    }

    /// <summary>
    /// Each case matches a button GameObject's name against a constant, so renaming an object in
    /// the scene stops its button from being handled.
    /// </summary>
    private void OnClickButton(GameObject pTarget) {
        switch (pTarget.name) {
            case BUTTON_EXIT: OnClickExit(); break;
            case BUTTON_PLAY_AGAIN: OnClickPlay(); break;
            case BUTTON_FACEBOOK_LOGIN: OnClickLogin(); break;
            case BUTTON_FACEBOOK_SHARE:
                // The share message depends on the badge stored by SetData, so this case needs
                // `_scoreData` to be set.
                OnClickShare(GetFacebookMessage(_scoreData.badge), GlobalizedString("Facebook-Share-Image"), GlobalizedString("Facebook-Share-Link-Android"));
                break;
        }
    }

    /// <summary>
    /// Mathf.Lerp clamps the time to between 0 and 1, and the result is rounded to a whole number.
    /// Callers pass the current value as the start, so each frame moves a fraction of the remaining
    /// gap. Example: with a value of 0, a target of 1000 and 0.5 s left, t is 0.5 and the value
    /// becomes 500. While more than 1 s remains, t is 0 or less and the value stays put.
    /// </summary>
    private float UpdateValue(float pStart, float pEnd, float pTime) {
        return Mathf.RoundToInt(Mathf.Lerp(pStart, pEnd, pTime));
    }

    /// <summary>
    /// The countdown stops decreasing once it reaches zero or below. The chain is still updated
    /// every frame so its completion checks see the new value.
    /// </summary>
    protected override void UpdateScreen() {
        if (_counterDuration > 0f) {
            _counterDuration -= Time.deltaTime;
        }
        _chain.Update();
    }

    /// <summary>
    /// Ranking info and sharing appear only when logged in. The Facebook prompt and login button
    /// appear only when logged out.
    /// </summary>
    private void UpdateStateContent() {
        bool isLoggedIn = _scoreData.isLoggedIn;
        bool isNotLoggedIn = !isLoggedIn;

        SearchElement<Transform>(LEVEL_TITLE_LOGGED_IN).gameObject.SetActiveRecursively(isLoggedIn);
        SearchElement<Transform>(LABEL_RANKING_INFO).gameObject.SetActiveRecursively(isLoggedIn);
        SearchElement<Transform>(LABEL_RANKING_TITLE).gameObject.SetActiveRecursively(isLoggedIn);
        SearchElement<Transform>(BUTTON_FACEBOOK_SHARE).gameObject.SetActiveRecursively(isLoggedIn);

        SearchElement<Transform>(LABEL_FACEBOOK_INFO).gameObject.SetActiveRecursively(isNotLoggedIn);
        SearchElement<Transform>(BUTTON_FACEBOOK_LOGIN).gameObject.SetActiveRecursively(isNotLoggedIn);

        if (isLoggedIn) {
            // Without a connection the ranking text is replaced by a no-connection message, and no
            // medal is shown even though a badge was stored.
            if (NetworkUtils.hasInternetConnection) {
                SearchElement<UILabel>(LABEL_RANKING_INFO).text = GetRankingText(_scoreData.badge);
                GetComponentInChildren<Menu3DMedals>().DisplayBadge(_scoreData.badge);
            }
            else {
                SearchElement<UILabel>(LABEL_RANKING_INFO).text = GlobalizedString(LocaleShortcuts.GAME_OVER_RANKING_INFO_NO_CONNECTION);
                GetComponentInChildren<Menu3DMedals>().DisplayBadge(User.Badge.none);
            }
        }
        else {
            GetComponentInChildren<Menu3DMedals>().DisplayBadge(User.Badge.none);
        }
    }

    /// <summary>
    /// Any badge other than gold, silver, bronze or cool, including none, gets the "Hot" text.
    /// </summary>
    private string GetRankingText(User.Badge pBadge) {
        switch (pBadge) {
            case User.Badge.gold: return GlobalizedString("Game-Over-Ranking-Info-Gold");
            case User.Badge.silver: return GlobalizedString("Game-Over-Ranking-Info-Silver");
            case User.Badge.bronze: return GlobalizedString("Game-Over-Ranking-Info-Bronze");
            case User.Badge.cool: return GlobalizedString("Game-Over-Ranking-Info-Cool");
            default: return GlobalizedString("Game-Over-Ranking-Info-Hot");
        }
    }

    /// <summary>
    /// Uses the same badge mapping as GetRankingText, with "Hot" as the fallback.
    /// </summary>
    private string GetFacebookMessage(User.Badge pBadge) {
        switch (pBadge) {
            case User.Badge.gold: return GlobalizedString("Facebook-Share-Message-Gold");
            case User.Badge.silver: return GlobalizedString("Facebook-Share-Message-Silver");
            case User.Badge.bronze: return GlobalizedString("Facebook-Share-Message-Bronze");
            case User.Badge.cool: return GlobalizedString("Facebook-Share-Message-Cool");
            default: return GlobalizedString("Facebook-Share-Message-Hot");
        }
    }

    private void SetLabel(UILabel pLabel, string pText, Color pColor) {
        pLabel.text = pText;
        pLabel.color = pColor;
    }

    /// <summary>
    /// Copies the session results into ScoreData, then sets the labels to their starting state. It
    /// then queues, in this order: the score count-up, the new-record badge if earned, the credits
    /// count-up, the mix bar animation if it was not already unlocked, and a final title check.
    /// </summary>
    public void SetData(PlayerInfo playerInfo, float pPreviousProgress) {
        bool isLoggedIn = playerInfo.user.IsLoggedIn;
        int record = playerInfo.user.Get(playerInfo.currentSession.level.backendId);
        int score = playerInfo.currentSession.score;
        // Sessions on the `world0` level report zero credits whatever was earned.
        int creds = playerInfo.currentSession.level.backendId == User.Item.world0 ? 0 : playerInfo.currentSession.creditsEarned;
        User.Badge badge = playerInfo.user.LastBadge;
        int total = playerInfo.user.TotalScore;
        float exclusiveMixProgress = playerInfo.exclusiveMixProgress;
        string sessionLevel = playerInfo.currentSession.level.title;

        _scoreData = new ScoreData {
            isLoggedIn = isLoggedIn,
            record = record,
            score = score,
            creds = creds,
            badge = badge,
            total = total,
            exclusiveMixAlreadyUnlocked = pPreviousProgress >= 1f,
            exclusiveMixProgress = exclusiveMixProgress
        };

        SetLabel(SearchElement<UILabel>(LEVEL_TITLE_LOGGED_IN), sessionLevel, _colorCYAN);
        SetLabel(SearchElement<UILabel>(LABEL_RECORD_TITLE), GlobalizedString("Game-Over-Record-Title"), _colorWHITE);
        // "N0" is a whole number whose digit groups follow the current culture.
        SetLabel(SearchElement<UILabel>(LABEL_RECORD), _scoreData.record.ToString("N0"), _colorCYAN);
        SetLabel(SearchElement<UILabel>(LABEL_SCORE_TITLE), GlobalizedString("Game-Over-Score-Title"), _colorWHITE);
        // Score and credits start at "0" and are counted up by the queued steps, not written
        // directly.
        SetLabel(SearchElement<UILabel>(LABEL_SCORE), "0", _colorWHITE);
        SetLabel(SearchElement<UILabel>(LABEL_CREDS_TITLE), GlobalizedString("Game-Over-Creds-Title"), _colorWHITE);
        SetLabel(SearchElement<UILabel>(LABEL_CREDS), "0", _colorWHITE);

        SearchElement<UISprite>(SPRITE_NEW_RECORD).enabled = false;

        _cachedValue = -1f;
        _targetValue = -1f;

        // Set before the chain starts, so the first step begins with a full countdown.
        _counterDuration = DELAY_LONG;

        if (_scoreData.exclusiveMixAlreadyUnlocked) {
            SetLabel(SearchElement<UILabel>(LABEL_MIX_TITLE), GlobalizedString("Game-Over-Mix-Available"), _colorWHITE);
        }
        else {
            SetLabel(SearchElement<UILabel>(LABEL_MIX_TITLE), GlobalizedString("Game-Over-Mix-Not-Available"), _colorWHITE);
        }

        SearchElement<ExclusiveMixProgressBar>(EXCLUSIVE_MIX_PROGRESSBAR).gameObject.SetActiveRecursively(true);
        // The bar starts at the progress from before this session, and the queued mix step
        // animates it to the new value.
        SearchElement<ExclusiveMixProgressBar>(EXCLUSIVE_MIX_PROGRESSBAR).SetSliderValue(pPreviousProgress);

        _chain.Add(new ChainReactionEvent {
            OnUpdate = () => {
                // Goes through UpdateValue, so the shown score eases toward the target while the
                // countdown runs and snaps to it in OnEnd.
                _cachedValue = UpdateValue(_cachedValue, _targetValue, 1 - _counterDuration);
                SetLabel(SearchElement<UILabel>(LABEL_SCORE), _cachedValue.ToString("N0"), _colorWHITE);
            },
            OnBegin = () => {
                _cachedValue = 0f;
                // The label counts from 0 up to the session score over DELAY_LONG seconds.
                _targetValue = _scoreData.score;
                _counterDuration = DELAY_LONG;
            },
            OnEnd = () => {
                _cachedValue = _targetValue;
                SetLabel(SearchElement<UILabel>(LABEL_SCORE), _cachedValue.ToString("N0"), _colorWHITE);
            },
            CheckComplete = () => _counterDuration <= 0f
        });
        _chain.AddDelay(DELAY_QUICK);

        // Counts as a new record when the score equals or beats the stored record, but never for a
        // score of 0. Example: record 500 and score 500 shows the badge, and record 0 with score 0
        // does not.
        if (_scoreData.record <= _scoreData.score && _scoreData.score > 0) {
            _chain.Add(new ChainReactionEvent {
                OnUpdate = () => {
                },
                OnBegin = () => {
                    SearchElement<UISprite>(SPRITE_NEW_RECORD).enabled = true;
                    SearchElement<UISprite>(SPRITE_NEW_RECORD).transform.localScale = BADGE_SCALE * 2;
                    // Shrinks the badge from double size to BADGE_SCALE over 0.35 s, using a
                    // bounce curve.
                    TweenScale tween = TweenScale.Begin(SearchElement<UISprite>(SPRITE_NEW_RECORD).gameObject, 0.35f, BADGE_SCALE);
                    tween.method = UITweener.Method.BounceIn;
                },
                OnEnd = () => {
                    // Writes the final score again, so the label keeps the exact score after this
                    // step.
                    _cachedValue = _targetValue;
                    SetLabel(SearchElement<UILabel>(LABEL_SCORE), _cachedValue.ToString("N0"), _colorWHITE);
                },
                CheckComplete = () => _counterDuration <= 0f
            });
            _chain.AddDelay(DELAY_QUICK);
        }

        _chain.Add(new ChainReactionEvent {
            OnUpdate = () => {
                _cachedValue = UpdateValue(_cachedValue, _targetValue, 1 - _counterDuration);
                // Credits show a leading "+" and count up the same way as the score.
                SetLabel(SearchElement<UILabel>(LABEL_CREDS), "+" + _cachedValue.ToString("N0"), _colorWHITE);
            },
            OnBegin = () => {
                _cachedValue = 0f;
                _targetValue = _scoreData.creds;
                _counterDuration = DELAY_LONG;
            },
            OnEnd = () => {
                _cachedValue = _targetValue;
                SetLabel(SearchElement<UILabel>(LABEL_CREDS), "+" + _cachedValue.ToString("N0"), _colorWHITE);
            },
            CheckComplete = () => _counterDuration <= 0f
        });
        _chain.AddDelay(DELAY_QUICK);

        if (!_scoreData.exclusiveMixAlreadyUnlocked) {
            _chain.Add(new ChainReactionEvent {
                OnBegin = () => {
                    // Animates from the previous progress set above to the new progress. The step
                    // ends when the bar reports `sliderReady`.
                    SearchElement<ExclusiveMixProgressBar>(EXCLUSIVE_MIX_PROGRESSBAR).AnimateSliderValue(_scoreData.exclusiveMixProgress, null);
                },
                CheckComplete = () => SearchElement<ExclusiveMixProgressBar>(EXCLUSIVE_MIX_PROGRESSBAR).sliderReady
            });
            _chain.AddDelay(DELAY_QUICK);
        }

        _chain.AddAction(() => {
            // Runs after the earlier steps and changes the title to "available" once the new
            // progress reaches 1, even if it only got there this session.
            if (_scoreData.exclusiveMixProgress >= 1) {
                SetLabel(SearchElement<UILabel>(LABEL_MIX_TITLE), GlobalizedString("Game-Over-Mix-Available"), _colorWHITE);
            }
        });

        // Applies the login and connection state to the new data, which also picks the medal to
        // display.
        UpdateStateContent();
    }
}

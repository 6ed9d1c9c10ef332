using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Hello;
using Hello.ChainReaction;
using Hello.Store;
public class ApplicationLogic : MonoBehaviour {
	private const float FADE_TIME = 0.3f;
	
	public static readonly Color DEFAULT_FADE_COLOR 	= Color.white * 0;
	
	private Color _guiFadeColor = DEFAULT_FADE_COLOR;
	private Texture2D _guiFadeTexture;
	
	EasyAnimate _easyAnimate = new EasyAnimate();
	
	private StateMachine _statemachine;
	
	
	private UIRoot _ui;
	private GUIScreenBase[] _screens;
	private CurrencyBar _currencyBar;
	private CurrencyShop _currencyShop;
	private UnlockScreen _unlockScreen;
	private GameObject _background;
	private PauseScreen _pause;
	private PlayerInfo _playerInfo;
	private bool _isGamePaused;
	private MenuAudio _menuAudio;
	
	
	/*---------------------------------------------
	//	AUDIO
	---------------------------------------------*/
	public MenuAudio menuAudio {
		get {
			if(_menuAudio == null) {
				_menuAudio = GameObject.Find("MenuAudio").GetComponent<MenuAudio>();
			}
			return _menuAudio;
		}
	}
	
	
	private IStore _store;
	public void PurchaseProduct(string pProductIdentifier, Action pOnSuccess, Action pOnFail) {
		if(_store.isLocked) { return; }
		if(_store.CanMakePayments()) {
			_screenActive.DisableInput();
			_store.isLocked = true;
			_store.OnPurchaseProductCancel  = (string pMessage) => {
				_store.OnPurchaseProductSuccess = null;
				_store.OnPurchaseProductCancel = null;
				_store.OnPurchaseProductFailed = null;
				_store.isLocked = false;
				if(pOnFail != null) {
					pOnFail();
				}
			};
			
			_store.OnPurchaseProductFailed  = (string pMessage) => {
				_store.OnPurchaseProductSuccess = null;
				_store.OnPurchaseProductCancel = null;
				_store.OnPurchaseProductFailed = null;
				_store.isLocked = false;
				if(pOnFail != null) {
					pOnFail();
				}
			};
			
			_store.OnPurchaseProductSuccess = (IStoreTransaction pTransaction) => {
				_store.OnPurchaseProductSuccess = null;
				_store.OnPurchaseProductCancel = null;
				_store.OnPurchaseProductFailed = null;
				
				IAPItem item = IAP.Get(pTransaction.productIdentifier);
				
				if(item != null){
					switch(item.itemType){
						
					case IAPItem.IAPType.CREDS:
						GoogleAnalytics.BuyCreds(item.amount);
						EarnCreds(item.amount);
						break;
					case IAPItem.IAPType.LIFE:
						EarnLives(item.amount);
						break;
					case IAPItem.IAPType.SHIP:
						break;
					}
				}
				
				
				_store.isLocked = false;
				if(pOnSuccess != null){
					pOnSuccess();
				}
				
			};
			_store.PurchaseProduct(pProductIdentifier, 1);
			
			
		} else {
			if(pOnFail != null) {
				pOnFail();
			}
		}
	}
	
	
	
	
	/*---------------------------------------------
	//	GETTERS
	---------------------------------------------*/
	public bool isGamePaused {
		get { return _isGamePaused; }
	}
	/*
	 * PROPERTY: ui
	 */
	public UIRoot ui {
		get { return _ui; }
	}
	public PlayerInfo playerInfo {
		get { return _playerInfo; }
	}
	public GUIScreenBase[] screens {
		get { return _screens; }
	}
	void Start() {
		D.Log("GameConfig" + GameConfig.Instance);
		DontDestroyOnLoad(gameObject);
		_background = GameObject.Find("MenuBG").gameObject;
		
		_easyAnimate = new EasyAnimate();
		_guiFadeTexture = new Texture2D(8, 8, TextureFormat.ARGB32, false);
		_guiFadeTexture.filterMode = FilterMode.Point;
		_guiFadeTexture.Fill((int x, int y) => {
			return Color.white;
		});
	}
	
	public User user {
		get { return _playerInfo.user; }
	}
	public void Boot(string pLevel) {
		HelloPrefs.DebugPrint();
		_store = new GooglePlayStore();
		D.Log("STORE: " + _store);
		_store.OnValidateProductsFailed = () => {
			Debug.Log("OnValidateProductsFailed");
		};
		_store.OnValidateProductsSuccess = () => {
			Debug.Log("OnValidateProductsSuccess");
		};
		_store.ValidateProducts(IAP.All());
		
		GoogleAnalytics.Boot();
		gameObject.AddComponent<UserTransport>();
		_playerInfo = new PlayerInfo();
		
		user.onSave 	= OnSave;
		user.onLogin 	= OnLogin;
		
		levelName = pLevel;
		
		
		_statemachine = new StateMachine();
		_statemachine.ChangeState(new ApplicationBootState(this));
		
	}
	
	public void SetupUI(UIRoot pUI) {
		_ui = pUI;
		_ui.transform.parent = transform;
		
		_screens = _ui.GetComponentsInChildren<GUIScreenBase>(true);
		
		_unlockScreen = (GetScreenByName("UNLOCK") as UnlockScreen);
		_unlockScreen.Build();
		
		_currencyShop = (GetScreenByName("CURRENCY SHOP") as CurrencyShop);
		_currencyShop.OnMakePayment = (string pProductIdentifier) => {
			PurchaseProduct(pProductIdentifier, () => { 
				_currencyShop.EnableInput();
			}, () => {
				_currencyShop.EnableInput();
			});
		};
		
		_currencyShop.OnHideShop = () => { 
			if(_statemachine.currentState is SaveMeState) {
				HideCurrencyShop();
			} else {
				HideCurrencyShop();
				_currencyBar.EnableScreen();
				_currencyBar.EnableInput();
			}
			
		};
		
		
		_currencyBar = (GetScreenByName("CURRENCY BAR") as CurrencyBar);
		_currencyBar.Build();
		_currencyBar.OnClickCreds = OnClickCredsBar;
		
		
		_pause = (GetScreenByName("PAUSE") as PauseScreen);
		_pause.Build();
		_pause.OnClickResume += ResumeGame;
		_pause.OnClickExit 	 += ExitGame;
		
		ChangeBackground(1);
		
	}
	
	public bool hasInternetConnection() {
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			
			return false;
		}
		
		return true;
	}
	
	void Update() {
		_easyAnimate.Update();
		
		if(_statemachine != null) {
			_statemachine.Update();
		}
		
		if(_restoreChain != null){
			_restoreChain.Update();
		}
		
		
		#if UNITY_ANDROID
		if (Input.GetKeyUp(KeyCode.Escape)){
			
			if(currencyShopBackAction != null){
				currencyShopBackAction();
				currencyShopBackAction = null;
				
			} else if(backButtonAction != null){
				backButtonAction();
				backButtonAction = null;
			}
			
		}
	
		#endif
	}
	
	public System.Action backButtonAction;
	
	public GUIScreenBase GetScreenByName(string pName) {
		GUIScreenBase[] screens = _screens.FindAll(delegate(GUIScreenBase p) { return p.name == pName; });	
		if(screens.Length > 0) {
			return screens[0];
		}
		
		return null;
	}
	
	public GUIScreenBase screenActive {
		get { return _screenActive; }
	}
	public string levelName;
	private GUIScreenBase _screenPrev;
	private GUIScreenBase _screenActive;
	public void ChangeScreen(string pName) {
		
		GUIScreenBase screen = GetScreenByName(pName);
		if(screen == _screenActive) {
			return;
		}
		
		_screenPrev = _screenActive;
		_screenActive = screen;
		
		if(_screenPrev != null) {
			_screenPrev.OnHideComplete += OnHideScreenComplete;
			_screenPrev.Hide();
		} else if(_screenActive != null) {
			_screenActive.EnableScreen();
			_screenActive.Build();
			_screenActive.Show();
		}
	}

	public void OnHideScreenComplete(GUIScreenBase pScreen) {
		pScreen.OnHideComplete -= OnHideScreenComplete;
		
		if(_screenActive != null) {
			if(!_screenActive.isShown) {
				_screenActive.EnableScreen();
				_screenActive.Build();
				_screenActive.Show();	
			}
		}
	}
	
	public void EnableActiveScreen() {
		_screenActive.EnableScreen();
		_screenActive.EnableInput();
		_screenActive.Resume();
	}
	
	public void DisableActiveScreen() {
		_screenActive.DisableScreen();
		_screenActive.DisableInput();
		_screenActive.Pause();
	}
	
	private Action currencyShopBackAction;
	public bool isLoadingLevel;
	private void OnClickCredsBar() {
		ShowCurrencyShop();
	}
	
	
	public void ShowCurrencyBar() {
		_currencyBar.EnableScreen();
		_currencyBar.SetValues(playerInfo.creds, playerInfo.lives);
		_currencyBar.Show();
	}
	
	public void HideCurrencyBar() {
		_currencyBar.Hide();
	}
	
	public void ShowCurrencyShop() {
		_currencyShop.EnableScreen();
		_currencyShop.UpdateProducts(_store.FetchProducts());
		_currencyShop.Build();
		_currencyShop.Show();
		
		_currencyBar.DisableInput();
		
		currencyShopBackAction = () => {
			_currencyBar.EnableScreen();
			_currencyBar.EnableInput();
			HideCurrencyShop();
		};
		
		DisableActiveScreen();
		
	}
	
	public void HideCurrencyShop() {
		
		currencyShopBackAction = null;
		
		_currencyShop.Hide();
		EnableActiveScreen();
	}
	
	public void EarnLives(int pAmount) {
		playerInfo.user.AddLives(pAmount);
		Debug.LogWarning("EarnLives: " + pAmount);
		if(_currencyBar.isShown) {
			_currencyBar.AddLives(pAmount);
		}
	}
	public void EarnCreds(int pAmount) {
		if(pAmount < 0) { D.LogWarning("NO negative values allowed here"); return; }
		
		if(pAmount > 0) {
			playerInfo.user.Add(pAmount);
			if(_currencyBar.isShown) {
				_currencyBar.AddCreds(pAmount);
			}
		}
	}
	
	public void ConsumeCreds(int pCreds) {
		if(pCreds < 0){ D.LogWarning("NO negative values allowed here"); return; }
		
		if(user.Coins >= pCreds) {
			playerInfo.user.Sub(pCreds);
			_currencyBar.AddCreds(-pCreds);
		}
	}
	
	void OnApplicationPause(bool pDidPause) {
		if(pDidPause) {
			if(_statemachine.currentState is GamePlayState) {
				PauseGame();
			}
		}
		
		if(!pDidPause) {
			if(_currencyShop.isShown) {
				_currencyShop.Build();
			}
		}
		
		
		_statemachine.currentState.OnApplicationPause(pDidPause);
	}
	
	public void PauseGame() {
		if(_statemachine.currentState is GamePlayState) {
			(_statemachine.currentState as GamePlayState).OnGamePaused();
		}
		
		ChangeBackground(2);
		_pause.EnableScreen();
		_pause.Show();
		_isGamePaused = true;
		DisableActiveScreen();
	}
	public void ResumeGame() {
		ChangeBackground(0);
		_pause.Hide();
		_isGamePaused = false;
		EnableActiveScreen();
	}
	void ExitGame() {
		ChangeBackground(1);
		_pause.Hide();
		_isGamePaused = false;
		
		DisableActiveScreen();
	}
	public void FadeToColor(Color pEndColor, Action pOnComplete = null) {
		_easyAnimate.Set("FadeToColor", new EasyAnimate.State<Color>() {
			startValue 	= _guiFadeColor,
			endValue 	= pEndColor,
			StartTime	= Time.time,
			duration	= FADE_TIME,
			interpolator= Color.Lerp,
			setter	 	= (Color pColor) => {
				_guiFadeColor = pColor;
			},
			onCompleted = pOnComplete
		});
	}
	public void ChangeBackground(int pScreenIndex) {
		switch(pScreenIndex) {
			case 0:
			HideBackground1();
			break;
			
			case 1:
			case 2:
			ShowBackground1();
			break;
			
		}
	}
	private void ShowBackground1() {
		if(_background == null) {
			_background = GameObject.Find("MenuBG").gameObject;
		}
		_background.SetActiveRecursively(true);
	}
	private void HideBackground1() {
		_background.SetActiveRecursively(false);
	
	}
	public void ShowLoadingLevel() {
		GameObject.Find("Loading Level").GetComponent<UILabel>().enabled = true;
	}
	public void HideLoadingLevel() {
		GameObject.Find("Loading Level").GetComponent<UILabel>().enabled = false;
	}
	
	public string loadedScene = string.Empty;
	
	public void LoadScene(string pScene, bool pAdditive) {
		isLoadingLevel = true;
		StartCoroutine(LoadSceneRoutine(pScene, pAdditive));
	}
	
	IEnumerator LoadSceneRoutine(string pScene, bool pAdditive) {
		if(pAdditive) {
			yield return Application.LoadLevelAdditiveAsync(pScene);
		} else {
			yield return Application.LoadLevelAsync(pScene);
		}
		
		loadedScene = pScene;
		isLoadingLevel = false;
	}
	
	public Level FindLevelReference() {
		GameObject level = GameObject.Find("Level");
		return level != null ? level.GetComponent<Level>() : null;
	}

	void OnLoad(Hashtable pResponse) {
		D.Log("OnLoad: " + pResponse);
		HelloPrefs.DebugPrint();
	}
	void OnSave(Hashtable pResponse) {
		D.Log("OnSave: " + pResponse);
		HelloPrefs.DebugPrint();
	}
	void OnLogin(string pMessage) {
		D.Log("OnLogin: " + pMessage);
		HelloPrefs.DebugPrint();
	}
	
	
	public void RefreshCreds() {
		_currencyBar.SetValues(playerInfo.creds, playerInfo.lives);
	}
	
	public IStoreProduct GetProduct(string pProductIdentifier) {
		return _store.FetchProducts().Find((IStoreProduct p) => { 
			Debug.Log(p.identifier);
			return p.identifier == pProductIdentifier; 
		});
	}
	
	private ChainReaction _restoreChain;
	private bool restoreCallbackSuccess;
	private bool restoreCallbackFailed;
	private bool restoreProductSuccess;
	public void RestorePurchase(string pIdentifier, Action pOnSuccess) {
		
		restoreCallbackSuccess = false;
		restoreCallbackFailed = false;
		restoreProductSuccess = false;
		
		_store.OnRestoreTransactionsFailed = (string pMessage) => {
			restoreCallbackFailed = true;
		};
		_store.OnRestoreTransactionsSuccess = () => {
			restoreCallbackSuccess = true;
		};
		_store.OnPurchaseProductSuccess = (IStoreTransaction pTransaction) => {
			Debug.Log("OnPurchaseProductSuccess: " + pTransaction.productIdentifier);
			if(pTransaction.productIdentifier == pIdentifier) {
				restoreProductSuccess = true;
			}
		};
		
		
		_screenActive.DisableInput();
		_restoreChain = new ChainReaction();
		_restoreChain.Pause();
		_restoreChain.Add(
			new ChainReactionEvent() {
					OnBegin = () => {
						_store.RestoreTransactions();
					},
					OnUpdate = () => {
					
					},
					CheckComplete =() => {
						return restoreCallbackFailed || restoreCallbackSuccess || restoreProductSuccess;
					}
				}
		);
		
		_restoreChain.Add(
			new ChainReactionEvent() {
					OnBegin = () => {
					
					},
					OnUpdate = () => {
					
					},
					CheckComplete = () => {
						return true;
					}
				}
		);
		
		float timeOut = 0;
		_restoreChain.Add(
			new ChainReactionEvent() {
					OnBegin = () => {
						if(restoreCallbackFailed || restoreProductSuccess) {
							timeOut = UniformTime.Time();
						} else {
							timeOut = UniformTime.Time() + 4f;
						}
					},
					CheckComplete = () => {
						return true;
					},
					OnEnd = () => {
						
					}
				}
		);
		
		_restoreChain.OnComplete = () => {
			_store.OnRestoreTransactionsFailed = null;
			_store.OnRestoreTransactionsSuccess = null;
			_store.OnPurchaseProductSuccess = null;
			
			_screenActive.EnableInput();
			
			if(restoreProductSuccess) {
				if(pOnSuccess != null) {
					pOnSuccess();
				}
			}
			
			_restoreChain.Dispose();
			_restoreChain = null;
		};
		_restoreChain.Resume();
		
	}
}

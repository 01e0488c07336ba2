/*
 * Runs the garage screen where the player browses, previews, buys and equips accessories and
 * upgrade kits for the car in the scene. Start wires up scene objects. Update keeps trying setCar
 * until a CarAccesories exists, and setCar then opens the upgrade category. Touches are raycast
 * against button colliders: a press counts only when it begins and ends on the same object, which
 * routes it to a category switch, a purchase, an equip toggle or an item selection. Selections
 * preview on the car and are saved to Configuration only once bought, while loadItems reverts
 * unsaved previews each time the category changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using BxLib.Store;

public class GuiGarage : MonoBehaviour {
	//	Buttons
	[SerializeField][Header("Buttons Layer")]private LayerMask _LayerMask;
	[SerializeField]private GameObject _btnNext;
	[SerializeField]private GameObject _btnPrev;
	[SerializeField]private GameObject _btnHome;
	[SerializeField]private GameObject _btnBuy;
	[SerializeField]private GameObject _btnEquipUpgrade;
	[SerializeField]private SpriteRenderer _itemToBuyImage;
	[SerializeField]private SpriteRenderer _itemToBuyImage2;
	[SerializeField]private SpriteRenderer _itemUpgradeImage;
	[SerializeField]private TextMesh _textEquipUpgrade;
	[SerializeField]private ButtonPrice _textBuyCoins;
	[SerializeField]private GameObject _btnConfig;
	[SerializeField]private GameObject _btnStoreIAP;
	private ShowCoins _Coins;

	//	Menu Accesories
	[SerializeField][Header("Menu Accesories")]private GameObject _btnSpoilers;
	[SerializeField]private GameObject _btnPaints;
	[SerializeField]private GameObject _btnWheels;
	[SerializeField]private GameObject _btnExhausts;
	[SerializeField]private GameObject _btnTruckAccesories;
	[SerializeField]private GameObject _btnUpgrades;

	//	Items	
	[SerializeField]private AccesoryItem _accesoryItemPrefab;
	/// <summary>
	/// Item icons cloned from _accesoryItemPrefab for the current category; they are destroyed and
	/// rebuilt on each category change.
	/// </summary>
	private List<AccesoryItem> _listAccesories;
	/// <summary>
	/// Current category. The show*Items methods only reload when this changes, so it also acts as
	/// the guard against rebuilding the same list twice.
	/// </summary>
	private eAccesory _accesoryType;
	/// <summary>
	/// Index of the item last selected or preselected; buy and equip actions work on it. For
	/// upgrade kits it holds an eUpgradeIndex value, not an array position.
	/// </summary>
	private int _accesoryIndex;
	private eCurrency _currency;
	[SerializeField]private Drag _accesoryItemsContainer;
	/// <summary>
	/// X offset for the next cloned item, growing 1.8 per item; after loading it equals the strip's
	/// total length.
	/// </summary>
	private float _accesoryItemMaxPos;
	/// <summary>
	/// Transform of the item matching the saved choice, used to center the strip; stays null when
	/// no item is preselected.
	/// </summary>
	private Transform _accesoryItemTarget;
	private Animator _animator;
	private CarAccesories _carAccesories;
	private CarUpgrades _carUpgrades;
	private GuiCarStatsBars _GuiCarStatsBars;
	private Camera _GuiCamera;
	[SerializeField]private GuiCarPosition _guiCarPosition;
	[SerializeField]private DragMouseOrbit _camOrbit;
	/// <summary>
	/// Each flag is true only when its category has more than one entry, so a single default entry
	/// leaves its button disabled.
	/// </summary>
	private bool _haveWheels;
	private bool _haveSpoilers;
	private bool _haveExhausts;
	private bool _havePaints;
	private bool _haveUpgrades;
	
	//	Cars
	private CarLogos _carLogos;
	private FadeScreen _fadeScreen;
	[SerializeField]private GameObject _goldCoinsContainer;

	//	Auxiliars
	private bool _active=true;
	/// <summary>
	/// Object under the finger when the touch began; OnPointerUp acts only if the release hits this
	/// same object. A miss does not clear it.
	/// </summary>
	private GameObject _buttonBeganPressed;
	/// <summary>
	/// Upgrade set saved for the car; equipUpgrade changes it and writes it back to Configuration.
	/// </summary>
	private eUpgradeIndex _installedUpgradesIndexs;
	/// <summary>
	/// Preview set shown in the stats bars: the saved set plus the upgrade being looked at.
	/// </summary>
	private eUpgradeIndex _showedUpgradesIndexs;
	

	/// <summary>
	/// Hides the gold coin display and IAP store button when Main reports no IAP store, records
	/// this GUI as the last one shown, fades the screen in and locates the car logos, car position
	/// and camera orbit controllers.
	/// </summary>
	private void Init ()
	{
		//Oculta los botones si no esta disponible StoreIAP en el Admin
		if (!Main.Instance.StoreIAP) {
			_goldCoinsContainer.SetActive(false);
			_btnStoreIAP.SetActive(false);
		}

		_GuiCamera = GuiManager.Instance.GuiCamera;
		GuiManager.Instance.LastGui = name;
			
		// Fade
		_fadeScreen = FindObjectOfType<FadeScreen>();
		_fadeScreen.FadeOutBlack();
		
		// Logos
		_carLogos = GetComponentInChildren<CarLogos>();
		_carLogos.Init();
		
		//Controladores
		_guiCarPosition = FindObjectOfType<GuiCarPosition>();
		_camOrbit=_guiCarPosition.GetComponentInChildren<DragMouseOrbit>();
	}
	
	void Start () {
		Init();
		
		// Loads stored gifts for the car type of the CarAccesories already in the scene, before
		// any item list is built, so addItem can flag gifted items.
		GiftManager.Instance.GetGiftsFromPreferences(FindObjectOfType<CarAccesories>().CarType);
		_GuiCarStatsBars=FindObjectOfType<GuiCarStatsBars>();
		// The prefab instance is only a template; addItem clones it under the same parent and
		// activates each clone.
		_accesoryItemPrefab.gameObject.SetActive(false);
		
		_listAccesories=new List<AccesoryItem>();
		_btnBuy.SetActive(false);
		
		this._Coins = GameObject.FindObjectOfType<ShowCoins>();
		showCoins();
		
		_animator=GetComponent<Animator>();
		
		// During the go-to-garage tutorial step, adds the tutorial overlay on its upgrade-buying
		// step and auto-selects an upgrade once the car is ready.
		if (Configuration.Instance.GetTutorialState() == eTutorialState.gogarage){
			GuiTutorial _GuiTutorial;
			_GuiTutorial = GuiManager.Instance.AddGui("GuiTutorial").GetComponent<GuiTutorial>();
			_GuiTutorial.SetState(eTutorialState.buyupgrade, this.gameObject);
			StartCoroutine(SelectUpgradeFromTutorial());
		}
	}
	
	/// <summary>
	/// Marks each category button as holding a gift. The truck accessories button is checked
	/// against the spoiler category because it replaces the spoiler button on trucks.
	/// </summary>
	public void VerifyAndCheckGiftCategory()
	{
		_btnSpoilers.GetComponent<AccesoryButton> ().SetGift (GiftManager.Instance.isGiftFromCategory (_carAccesories.CarType, eAccesory.spoiler));
		_btnTruckAccesories.GetComponent<AccesoryButton> ().SetGift( GiftManager.Instance.isGiftFromCategory(_carAccesories.CarType, eAccesory.spoiler)); 
		
		_btnPaints.GetComponent<AccesoryButton> ().SetGift (GiftManager.Instance.isGiftFromCategory (_carAccesories.CarType, eAccesory.paint));
		_btnWheels.GetComponent<AccesoryButton> ().SetGift (GiftManager.Instance.isGiftFromCategory (_carAccesories.CarType, eAccesory.wheel));
		_btnExhausts.GetComponent<AccesoryButton> ().SetGift (GiftManager.Instance.isGiftFromCategory (_carAccesories.CarType, eAccesory.exhaust));
		_btnUpgrades.GetComponent<AccesoryButton> ().SetGift (GiftManager.Instance.isGiftFromCategory (_carAccesories.CarType, eAccesory.upgradeKit));
	}

	void Update () {
		// StartCoroutine runs setCar synchronously up to its first yield, so _carAccesories is
		// assigned in this same frame and the coroutine is only started again while no
		// CarAccesories is found.
		if(_carAccesories==null){
			StartCoroutine(setCar());
		}
		UnityMobile_TouchUpdate();
	}
	
	/// <summary>
	/// Sets the car.
	/// </summary>
	IEnumerator setCar () {
		_carAccesories=FindObjectOfType<CarAccesories>();
		_carUpgrades=FindObjectOfType<CarUpgrades>();
		yield return null;
		// After one frame, reads the saved upgrades and starts the preview equal to them.
		_installedUpgradesIndexs=Configuration.Instance.Car.getUpgrades(_carAccesories.CarType);
		_showedUpgradesIndexs=_installedUpgradesIndexs;
		
		ShowCarInfo();

		// Setting exhaust first makes _accesoryType differ from upgradeKit, so the following
		// showUpgradeItems call actually builds the upgrade list and moves the camera.
		_accesoryType=eAccesory.exhaust;
		_haveWheels=(_carAccesories.Wheels.Length>1);
		_haveSpoilers=(_carAccesories.Spoilers.Length>1);
		_haveExhausts=(_carAccesories.Exhausts.Length>1);
		_havePaints=(_carAccesories.Paints.Length>1);
		_haveUpgrades=(_carUpgrades.Upgrades.Length>1);
		showUpgradeItems();

		CarController mCarController=FindObjectOfType<CarController>();
		_carLogos.ShowLogo(mCarController.CarType, mCarController.CarClass);

		VerifyAndCheckGiftCategory ();
	}

	/// <summary>
	/// Highlights the button of the current category and passes the negated _have* flag, so
	/// categories with one entry or fewer are marked unavailable. Only one of the spoiler and truck
	/// buttons is shown, and both follow the spoiler category.
	/// </summary>
	void activateButtons () {
		_btnPaints.GetComponent<AccesoryButton>().SetActive(_accesoryType == eAccesory.paint,!_havePaints);
		_btnWheels.GetComponent<AccesoryButton>().SetActive(_accesoryType == eAccesory.wheel,!_haveWheels);
		_btnExhausts.GetComponent<AccesoryButton>().SetActive(_accesoryType == eAccesory.exhaust,!_haveExhausts);
		_btnUpgrades.GetComponent<AccesoryButton>().SetActive(_accesoryType == eAccesory.upgradeKit,!_haveUpgrades);

		bool isTruck = _carAccesories.GetComponent<CarController>().IsTruck;
		_btnSpoilers.SetActive(!isTruck);
		_btnTruckAccesories.SetActive(isTruck);

		_btnSpoilers.GetComponent<AccesoryButton>().SetActive(_accesoryType == eAccesory.spoiler,!_haveSpoilers);
		_btnTruckAccesories.GetComponent<AccesoryButton>().SetActive(_accesoryType == eAccesory.spoiler, !_haveSpoilers);
	}

	/// <summary>
	/// Updates the stats bars with both the saved and previewed upgrade sets, then applies the
	/// saved set to the car, so previews show only in the bars.
	/// </summary>
	void ShowCarInfo()
	{
		_GuiCarStatsBars.SetCar(_carUpgrades,_installedUpgradesIndexs,_showedUpgradesIndexs);
		_carUpgrades.SetUpgrades(_installedUpgradesIndexs);
	}
	public void setAnimatorDesactive(){
		_animator.enabled=false;
	}
	
	/// <summary>
	/// Gives rotation back to the camera orbit when the garage closes.
	/// </summary>
	void OnDestroy () {
		_camOrbit.setCanRotate(true);
	}
	
	private void showCoins () {
	}
	
	/// <summary>
	/// Throws away every unsaved preview: paint, wheel, spoiler, exhaust and upgrades all return to
	/// the values stored in Configuration, and the preview set is reset to the saved one.
	/// </summary>
	private void revert() {
		_carAccesories.SetPaint(Configuration.Instance.Car.getPaint(_carAccesories.CarType));
		_carAccesories.SetWheel(Configuration.Instance.Car.getWheel(_carAccesories.CarType));
		_carAccesories.SetSpoiler(Configuration.Instance.Car.getSpoiler(_carAccesories.CarType));
		_carAccesories.SetExhaust(Configuration.Instance.Car.getExhaust(_carAccesories.CarType));
		_carUpgrades.CalcUpgrades(Configuration.Instance.Car.getUpgrades(_carAccesories.CarType));
		_installedUpgradesIndexs=Configuration.Instance.Car.getUpgrades(_carAccesories.CarType);
		_showedUpgradesIndexs=_installedUpgradesIndexs;
		ShowCarInfo();
	}
	
	private void UnityMobile_TouchUpdate(){
		// Back/Escape leaves the garage only when this is the one object tagged Gui; with an
		// overlay such as the store or tutorial open, nothing happens here.
		if (Input.GetKeyUp(KeyCode.Escape) && _active) {
			if (!CheckOtherGuis()) {
				setGoMenu();
			}
		}	
		
		// Each touch is handled by its own phase, so several fingers can be processed in one
		// frame.
		foreach(Touch touch in Input.touches)
		{
			if(touch.phase == TouchPhase.Began)
			{
				OnPointerDown(new Vector3(touch.position.x, touch.position.y, 0.0f));
			}
			if(touch.phase == TouchPhase.Ended)
			{
				OnPointerUp(new Vector3(touch.position.x, touch.position.y, 0.0f));
			}
			if(touch.phase == TouchPhase.Moved)
			{
				OnPointerMove(new Vector3(touch.position.x, touch.position.y, 0.0f));
			}
		}
	}
	
	/// <summary>
	/// Tells GuiManager whether the moving finger is over any button-layer collider within 20 units
	/// of the GUI camera.
	/// </summary>
	private void OnPointerMove(Vector3 pointer) {
		GameObject hitObject = null;
		RaycastHit hit = new RaycastHit();
		if (Physics.Raycast(_GuiCamera.ScreenPointToRay(pointer), out hit, 20f, _LayerMask)) {
			hitObject = hit.transform.gameObject;
		}
		GuiManager.Instance.SetButtonCarPressed(hitObject != null);
	}

	private void OnPointerDown(Vector3 position) {
		RaycastHit hit = new RaycastHit();
		if (Physics.Raycast(_GuiCamera.ScreenPointToRay(position), out hit, 20f, _LayerMask)) {
			_buttonBeganPressed=hit.transform.gameObject;
		}
	}
	
	/// <summary>
	/// Acts only when the release hits the object the touch began on, so a slide from one button to
	/// another triggers nothing.
	/// </summary>
	private void OnPointerUp(Vector3 position) {
		if (_active) {
			RaycastHit hit = new RaycastHit();
			if (Physics.Raycast(_GuiCamera.ScreenPointToRay(position), out hit, 20f, _LayerMask)) {
				GameObject hitObject = hit.transform.gameObject;
				if(hitObject==_buttonBeganPressed){
					if (hitObject.Equals (_btnPaints)) {
								showPaintItems (); 
					} else if (hitObject.Equals (_btnSpoilers) || hitObject.Equals (_btnTruckAccesories)) {
						showSpoilersItems ();
					} else if (hitObject.Equals (_btnWheels)) {
						showWheelsItems ();
					} else if (hitObject.Equals (_btnExhausts)) {
						showExhaustItems ();
					} else if (hitObject.Equals (_btnUpgrades)) {
						showUpgradeItems ();
					} 
		
					else if (hitObject.Equals(_btnHome)) {
						setGoMenu();
					}  

					else if (hitObject.Equals(_btnBuy)) {
									// The buy button serves both kinds: upgrade kits use the
									// upgrade price, everything else the accessory price.
									if (_accesoryType == eAccesory.upgradeKit) {
											BuyUpgrade ();
									} else {
											buyAccesory ();
									}
					} else if (hitObject.Equals(_btnEquipUpgrade)) {
						equipUpgrade();
					
					} else if(hitObject.Equals(_btnConfig)){
						GuiManager.Instance.ChangeGui("GuiConfiguration");
					} else if(hitObject.Equals(_btnStoreIAP)){
						GuiManager.Instance.AddGui("GuiStoreIAP");
					}
				
			
					// Item icons are ignored while the strip is being dragged, so a scroll that
					// ends on an icon does not select it.
					if (!_accesoryItemsContainer.isDragging()) {
						foreach (AccesoryItem item in _listAccesories) {
							if (item.gameObject.Equals(hitObject)) {
								selectAccesory (_accesoryType, item.Index);
								// Selecting a gifted item consumes the gift: it is removed from
								// preferences and the manager, category badges are recomputed and
								// the icon returns to a smaller scale.
								if(GiftManager.Instance.Exist(
									_carAccesories.CarType,_accesoryType,item.Index))
								{
									GiftManager.Instance.DeleteGiftInPreferences(
										_carAccesories.CarType,_accesoryType,item.Index);
									GiftManager.Instance.Delete(
										_carAccesories.CarType,_accesoryType,item.Index);							
									VerifyAndCheckGiftCategory();
									item.setBiggerIconGifted(0.7f);
									item.setGifted(false);
								}
							}
						}
					}
				

				}
			}
		}
	}

	/// <summary>
	/// Starts the exit animation with a fade to black; goMenu switches to the car selection GUI
	/// afterwards.
	/// </summary>
	private void setGoMenu() {
		_animator.enabled=true;
		_fadeScreen.FadeInBlack();
		_animator.Play("Exit");
	}

	public void goMenu() {
		GuiManager.Instance.ChangeGui("GuiCarSelection");
	}

	/// <summary>
	/// Waits until setCar has found CarUpgrades, then one more frame, before selecting the item
	/// whose Index is 1 in the current category.
	/// </summary>
	IEnumerator SelectUpgradeFromTutorial(){
		while(_carUpgrades==null){
			yield return null;
		}
		yield return null;
		selectAccesory (_accesoryType,1);
	}
	
	/// <summary>
	/// Builds the preview set by equipping index on top of the saved set. The equip button appears
	/// only for bought upgrades, labelled unequip when the saved set already has it.
	/// </summary>
	private void selectUpgrade(eUpgradeIndex index, bool pBuyed)
	{	
		_showedUpgradesIndexs=_installedUpgradesIndexs;
		_showedUpgradesIndexs=_carUpgrades.SetUpgradeEquiped(index, _showedUpgradesIndexs);
		bool bought = MyStore.Instance.FindAccesory(_carAccesories.CarType, eAccesory.upgradeKit, (int)index).IsBought ();
		bool equiped = _carUpgrades.getUpgradeEquiped(index, _installedUpgradesIndexs);
		if (bought) {
			_btnEquipUpgrade.SetActive(true);
			if (equiped) {
				_textEquipUpgrade.text = Configuration.Instance.GetLanguageValue ("lbl_unequip");
			} else {
				_textEquipUpgrade.text = Configuration.Instance.GetLanguageValue ("lbl_equip");
			}
		} else {
			_btnEquipUpgrade.SetActive(false);
		}

		showCoins();
		ShowCarInfo();
	}
	
	/// <summary>
	/// Toggles the selected upgrade in the saved set, persists the set for this car type, then
	/// refreshes the item labels and stats bars. The button label is flipped to the opposite
	/// action.
	/// </summary>
	private void equipUpgrade()
	{
		if(_carUpgrades.getUpgradeEquiped((eUpgradeIndex)_accesoryIndex, _installedUpgradesIndexs)){	
			_installedUpgradesIndexs=_carUpgrades.SetUpgradeUnequiped((eUpgradeIndex)_accesoryIndex, _installedUpgradesIndexs);		
			_textEquipUpgrade.text=Configuration.Instance.GetLanguageValue("lbl_equip");
		}else{
			_installedUpgradesIndexs=_carUpgrades.SetUpgradeEquiped((eUpgradeIndex)_accesoryIndex, _installedUpgradesIndexs);
			_textEquipUpgrade.text=Configuration.Instance.GetLanguageValue("lbl_unequip");
		}
		Configuration.Instance.Car.setUpgrades(_carAccesories.CarType, _installedUpgradesIndexs);
		updateItems(_accesoryIndex);	
		ShowCarInfo();
	}


	public void BuyUpgrade() {
		BuyConfirmUpgradeCallback ();
	}

	/// <summary>
	/// Passes buyCallback so the result arrives in one place for both purchase paths.
	/// </summary>
	void BuyConfirmUpgradeCallback() {
		MyStore.Instance.BuyAccesory (_carAccesories.CarType, eAccesory.upgradeKit, _accesoryIndex, 
		                              _carUpgrades.getStorePrice((eUpgradeIndex)_accesoryIndex), buyCallback);
	}

	private void buyAccesory () {
		BuyConfirmAccesoryCallback ();
	}

	void BuyConfirmAccesoryCallback () {
		MyStore.Instance.BuyAccesory (_carAccesories.CarType, _accesoryType, _accesoryIndex, 
		                              _carAccesories.getStorePrice(_accesoryType,_accesoryIndex), buyCallback);
	}

	/// <summary>
	/// Finds the cloned item whose Index matches pIndex (the last match wins) and reads ownership
	/// from the store. Price is chosen by _accesoryType, not pAccesory, so both must name the same
	/// category. Buy and preview images are shown only for unowned items, using the second image
	/// slot for upgrade kits.
	/// </summary>
	private void selectAccesory(eAccesory pAccesory,int pIndex)
	{
		AccesoryItem accesory=null;
		foreach (AccesoryItem item in _listAccesories) {
			if(item.Index==pIndex){
				accesory=item;
			}
		}
		StorePrice storePrice;
		ProductAccesory product = MyStore.Instance.FindAccesory(_carAccesories.CarType, pAccesory, pIndex);
		bool bought = product.IsBought ();

		if (_accesoryType!=eAccesory.upgradeKit) {
			storePrice=_carAccesories.getStorePrice(pAccesory,pIndex);
		} else {
			storePrice=_carUpgrades.getStorePrice((eUpgradeIndex)pIndex);
		}

		_accesoryIndex=pIndex;
		_btnBuy.SetActive(!bought);
		if (!bought) {
			if (_accesoryType!=eAccesory.upgradeKit) {
				_itemToBuyImage.gameObject.SetActive(true);
				_itemToBuyImage2.gameObject.SetActive(false);
				_itemToBuyImage.sprite=accesory.getSprite().sprite;
				_itemToBuyImage.color=accesory.getSprite().color;
			} else {
				_itemToBuyImage.gameObject.SetActive(false);
				_itemToBuyImage2.gameObject.SetActive(true);
				_itemToBuyImage2.sprite=accesory.getSprite().sprite;
				_itemToBuyImage2.color=accesory.getSprite().color;
			}
		}

		_itemUpgradeImage.sprite=accesory.getSprite().sprite;
		_itemUpgradeImage.color=accesory.getSprite().color;

		// Each accessory is applied to the car for preview but saved to Configuration only when
		// owned, so revert can undo unowned choices. Upgrade kits go to selectUpgrade instead.
		_textBuyCoins.SetPrice(storePrice.Price,storePrice.Currency);
		switch (_accesoryType) {
			case eAccesory.paint:
					_carAccesories.SetPaint(pIndex);
					if (bought) {
						Configuration.Instance.Car.setPaint(_carAccesories.CarType, pIndex); 
					}
					break;
			case eAccesory.spoiler:
					_carAccesories.SetSpoiler(pIndex);
					if (bought) {
						Configuration.Instance.Car.setSpoiler(_carAccesories.CarType, pIndex); 
					}
					break;
			case eAccesory.exhaust:
					_carAccesories.SetExhaust(pIndex);	
					if (bought) {
						Configuration.Instance.Car.setExhaust(_carAccesories.CarType, pIndex); 
					}
					break;
			case eAccesory.wheel:
					_carAccesories.SetWheel(pIndex);
					if (bought) {
						Configuration.Instance.Car.setWheel(_carAccesories.CarType, pIndex); 
					}
					break;
			case eAccesory.upgradeKit:
					selectUpgrade((eUpgradeIndex)pIndex, false);
					break;
			default:
					break;
		}
		updateItems(pIndex);
	}
	
	/// <summary>
	/// Every show*Items method does the same three steps only on an actual category change: refresh
	/// the button states, rebuild the item strip, and point the camera at the matching part of the
	/// car.
	/// </summary>
	private void showPaintItems()
	{
		if (_accesoryType!=eAccesory.paint) {
			_accesoryType=eAccesory.paint;
			activateButtons();
			loadItems();
			_camOrbit.setTargetToStaticObject(_guiCarPosition.getCamPaint());
		}
	}
	
	private void showSpoilersItems()
	{
		if (_accesoryType!=eAccesory.spoiler) {
			_accesoryType=eAccesory.spoiler;
			activateButtons();
			loadItems();
			_camOrbit.setTargetToStaticObject(_guiCarPosition.getCamSpoiler());
		}
	}
	
	private void showWheelsItems()
	{
		if (_accesoryType!=eAccesory.wheel) {
			_accesoryType=eAccesory.wheel;
			activateButtons();
			loadItems();
			_camOrbit.setTargetToStaticObject(_guiCarPosition.getCamWheel());
		}		
	}
	
	private void showExhaustItems()
	{
		if (_accesoryType!=eAccesory.exhaust) {
			_accesoryType=eAccesory.exhaust;
			activateButtons();
			loadItems();
			_camOrbit.setTargetToStaticObject(_guiCarPosition.getCamExhausts());
		}
	}

	private void showUpgradeItems()
	{
		if (_accesoryType!=eAccesory.upgradeKit) {
			_accesoryType=eAccesory.upgradeKit;
			activateButtons();
			loadItems();
			_camOrbit.setTargetToStaticObject(_guiCarPosition.getCamEngine());
		}
	}
	
	/// <summary>
	/// Same as the full overload with a white tint; only paints pass their own color.
	/// </summary>
	private void addItem(int pIndex, StorePrice pPrice, bool pSelected, bool pBuyed, string pImageName, string pSelectedText)
	{
		addItem( pIndex, pPrice, pSelected, pBuyed, pImageName, Color.white, pSelectedText);
	}

	/// <summary>
	/// Returns true when more than one GameObject is tagged Gui, meaning another GUI is open over
	/// the garage.
	/// </summary>
	private bool CheckOtherGuis () {
		return GameObject.FindGameObjectsWithTag("Gui").Length > 1;
	}
	
	/// <summary>
	/// Places each clone 1.8 units right of the previous one along the prefab's local position: the
	/// third item added sits at +3.6. The preselected item becomes the centering target, gifted
	/// items get a larger icon, and the Drag's pointer limit is moved to the new strip length after
	/// every item.
	/// </summary>
	private void addItem(int pIndex, StorePrice pPrice, bool pSelected, bool pBuyed, string pImageName, Color pColor, string pSelectedText) {
		pImageName = pImageName.ToLower();
		
		AccesoryItem item= ((AccesoryItem)Instantiate(_accesoryItemPrefab)).GetComponent<AccesoryItem>();
		item.gameObject.SetActive (true);
		item.transform.parent=_accesoryItemPrefab.transform.parent;
		item.transform.localPosition=_accesoryItemPrefab.transform.localPosition+(Vector3.right*(_accesoryItemMaxPos));
		item.setValues(pIndex, pPrice, pBuyed, pImageName, pColor);
		item.setGifted(false);
		item.SetSelectedText(pSelected, pBuyed, pSelectedText);
		item.SetSelectionImage(false);
		_listAccesories.Add(item);

		_accesoryItemMaxPos+=1.8f;

		if (pSelected) {
			_accesoryIndex=pIndex;
			_accesoryItemTarget=item.transform;
		}

		if(GiftManager.Instance.Exist(
			_carAccesories.CarType,_accesoryType,pIndex))
		{
			item.setBiggerIconGifted(1.3f);
			item.setGifted(true);
		}

		FindObjectOfType<Drag>().setPointerDragDownPositionX(_accesoryItemMaxPos);
		
	}

	/// <summary>
	/// Highlights only the item at pIndex. For accessories, the selected label goes on the item
	/// matching the saved choice for this category. For upgrade kits, it goes on every upgrade in
	/// the saved set.
	/// </summary>
	private void updateItems(int pIndex)
	{
		if (_accesoryType != eAccesory.upgradeKit) {
			int accesory = Configuration.Instance.Car.getAccesory (_carAccesories.CarType, _accesoryType);
			foreach (AccesoryItem item in _listAccesories) {
				bool bought = MyStore.Instance.FindAccesory (_carAccesories.CarType, _accesoryType, item.Index).IsBought ();
				item.SetSelectedText (accesory == item.Index, bought);
				if (item.Index == pIndex) {
					item.SetSelectionImage (true);
				} else {
					item.SetSelectionImage (false);
				}
			}
		} else {
			foreach (AccesoryItem item in _listAccesories) {
				bool bought = MyStore.Instance.FindAccesory (_carAccesories.CarType, _accesoryType, item.Index).IsBought ();
				item.SetSelectedText (_carUpgrades.getUpgradeEquiped ((eUpgradeIndex)item.Index, _installedUpgradesIndexs), bought);
				if (item.Index == pIndex) {
					item.SetSelectionImage (true);
				} else {
					item.SetSelectionImage (false);
				}
			}
		}

	}

	/// <summary>
	/// revert runs first so previews from the previous category are not left on the car. Existing
	/// clones are destroyed and the position counter reset before the new category is built.
	/// </summary>
	private void loadItems ()
	{
		revert();
		_btnBuy.SetActive (false);
		_btnEquipUpgrade.SetActive (false);
		foreach (AccesoryItem item in _listAccesories) {
			Destroy (item.gameObject);
		}
		_listAccesories.Clear ();
		_accesoryItemTarget = null;
		_accesoryItemMaxPos = 0;
		// Stat bars are only meaningful for upgrade kits, so they are hidden for cosmetic
		// categories.
		_GuiCarStatsBars.gameObject.SetActive (_accesoryType == eAccesory.upgradeKit);

		switch (_accesoryType) {
		case eAccesory.paint:
			for (int i = 0; i < _carAccesories.Paints.Length; i++) {
				// Each item shows the first price in its StorePrices array and is preselected when
				// it matches the index saved in Configuration.
				addItem (i, _carAccesories.Paints [i].StorePrices [0], Configuration.Instance.Car.getPaint (_carAccesories.CarType) == i, MyStore.Instance.FindAccesory (_carAccesories.CarType, _accesoryType, i).IsBought (), "carPaint", _carAccesories.Paints [i].Color, Configuration.Instance.GetLanguageValue ("lbl_selected"));
			}
			break;
		case eAccesory.spoiler:
			for (int i = 0; i < _carAccesories.Spoilers.Length; i++) {
				addItem (i, _carAccesories.Spoilers [i].StorePrices [0], Configuration.Instance.Car.getSpoiler (_carAccesories.CarType) == i, 
					MyStore.Instance.FindAccesory (_carAccesories.CarType, _accesoryType, i).IsBought (), _carAccesories.Spoilers [i].Accesory.name, Configuration.Instance.GetLanguageValue ("lbl_selected"));
			}
			break;
		case eAccesory.exhaust:
			for (int i = 0; i < _carAccesories.Exhausts.Length; i++) {
				addItem (i, _carAccesories.Exhausts [i].StorePrices [0], Configuration.Instance.Car.getExhaust (_carAccesories.CarType) == i, 
					MyStore.Instance.FindAccesory (_carAccesories.CarType, _accesoryType, i).IsBought (), _carAccesories.Exhausts [i].Accesory.name, Configuration.Instance.GetLanguageValue ("lbl_selected"));
			}
			break;
		case eAccesory.wheel:
			for (int i = 0; i < _carAccesories.Wheels.Length; i++) {
				addItem (i, _carAccesories.Wheels [i].StorePrices [0], Configuration.Instance.Car.getWheel (_carAccesories.CarType) == i, 
					MyStore.Instance.FindAccesory (_carAccesories.CarType, _accesoryType, i).IsBought (), _carAccesories.Wheels [i].Skin.name, Configuration.Instance.GetLanguageValue ("lbl_selected"));
			}
			break;
		case eAccesory.upgradeKit:
			for (int i = 0; i < _carUpgrades.Upgrades.Length; i++) {
				// Upgrade items use the upgrade's UpgradeIndex value as their index and name, not
				// the loop position, and are preselected when that upgrade is in the saved set.
				addItem ((int)_carUpgrades.Upgrades [i].UpgradeIndex, 
				         _carUpgrades.Upgrades [i].StorePrices [0], 
				         _carUpgrades.getUpgradeEquiped (_carUpgrades.Upgrades [i].UpgradeIndex, _installedUpgradesIndexs), 
				         MyStore.Instance.FindAccesory (_carAccesories.CarType, _accesoryType, (int)_carUpgrades.Upgrades [i].UpgradeIndex).IsBought (), 
				         _carUpgrades.Upgrades [i].UpgradeIndex.ToString (), 
				         Configuration.Instance.GetLanguageValue ("lbl_equipped"));
			}
			break;
		default:
			break;
		}

		// Sorting swaps positions too, so the strip must be sorted before the container limits and
		// centering are computed.
		OrderAccesoryItems ();
		
		// Drag limits come from the strip length: 5 items give _accesoryItemMaxPos 9, so the up
		// position is -1 and the down position 1.
		_accesoryItemsContainer.setUpPosition(-_accesoryItemMaxPos+8);
		_accesoryItemsContainer.setDownPosition(1);
		if (_accesoryItemTarget != null) {
			_accesoryItemsContainer.CenterOnTarget(_accesoryItemTarget.localPosition.x);
		} else {
			// With no preselected item, the strip centers on the first item after sorting, which
			// is the cheapest.
			_accesoryItemsContainer.CenterOnTarget (_listAccesories [0].transform.localPosition.x);
		}
	}
	
	/// <summary>
	/// Bubble sort by price in coin1 units, with coin2 prices multiplied by
	/// Common.cCoin2ToCoin1factor. Each swap exchanges both list entries and world positions, so
	/// screen order follows list order. Using strict greater-than keeps equal prices in load order.
	/// Example: 300, 100, 200 becomes 100, 300, 200, then 100, 200, 300 in the first pass.
	/// </summary>
	private void OrderAccesoryItems()
	{
		for (int i = 0;i<_listAccesories.Count;i++) {
			for (int j = 0;j<_listAccesories.Count-1;j++) {
				float priceA = _listAccesories[j].StorePrice.Price*(_listAccesories[j].StorePrice.Currency == eCurrency.coin2 ? Common.cCoin2ToCoin1factor : 1);
				float priceB = _listAccesories[j+1].StorePrice.Price*(_listAccesories[j+1].StorePrice.Currency == eCurrency.coin2 ? Common.cCoin2ToCoin1factor : 1);
				if ( priceA > priceB) {
						Vector3 itemPos = _listAccesories[j].transform.position;
						_listAccesories[j].transform.position = _listAccesories[j+1].transform.position;
						_listAccesories[j+1].transform.position = itemPos;

						AccesoryItem itemTemp = _listAccesories[j];
						_listAccesories[j] = _listAccesories[j+1];
						_listAccesories[j+1] = itemTemp;
				}
			}
		}
	}

	/// <summary>
	/// On success, reselects the item so it now counts as owned, is saved and loses its buy button;
	/// a bought upgrade is also toggled into the saved set, then the purchase is logged. On
	/// failure, opens the insufficient-coins GUI for the transaction's currency.
	/// </summary>
	public void buyCallback(TransactionVirtual t, bool pValue)
	{
		if (pValue) {
				showCoins ();
				selectAccesory (_accesoryType, _accesoryIndex);
				if (_accesoryType == eAccesory.upgradeKit) {
						equipUpgrade ();
				}
				reportBXSaveEvent ();
		} else {
				GuiManager.Instance.AddGui ("GuiInsufficientCoins");
				FindObjectOfType<GuiInsufficientCoins> ().SetCoinType (t.exchange.id);
		}
	}

	/// <summary>
	/// Logs a category-specific purchase event tagged with the item index, then counts every
	/// successful purchase in PlayerPrefs.
	/// </summary>
	private void reportBXSaveEvent () {

		switch (_accesoryType) {
		case eAccesory.paint:
			Configuration.Instance.BXSaveEvent ("Garage", "BuyItem", "buy_Paint_" + _accesoryIndex, "N/A");
			break;
		case eAccesory.spoiler:
			Configuration.Instance.BXSaveEvent ("Garage", "BuyItem", "buy_Spoiler_" + _accesoryIndex, "N/A");
			break;
		case eAccesory.exhaust:
			Configuration.Instance.BXSaveEvent ("Garage", "BuyItem", "buy_Exhaust_" + _accesoryIndex, "N/A");
			break;
		case eAccesory.wheel:
			Configuration.Instance.BXSaveEvent ("Garage", "BuyItem", "buy_Wheel_" + _accesoryIndex, "N/A");
			break;
		case eAccesory.upgradeKit:
			Configuration.Instance.BXSaveEvent ("Garage", "BuyItem", "buy_Upgrade_" + _accesoryIndex, "N/A");
			break;
		default:
			break;
		}
		
		// The counter persists across sessions; milestone events fire only when it reaches exactly
		// 5, 10, 15, 20 or 25, and nothing fires after 25.
		int promedioCompra = PlayerPrefs.GetInt("AnalyticsPromedioCompras",0)+1;
		PlayerPrefs.SetInt("AnalyticsPromedioCompras",promedioCompra);
		if(promedioCompra==5){
			Configuration.Instance.BXSaveEvent ("Garage", "BuyItemAverage", "Bought_5", "N/A");
		}else if(promedioCompra==10){
			Configuration.Instance.BXSaveEvent ("Garage", "BuyItemAverage", "Bought_10", "N/A");
		}else if(promedioCompra==15){
			Configuration.Instance.BXSaveEvent ("Garage", "BuyItemAverage", "Bought_15", "N/A");
		}else if(promedioCompra==20){
			Configuration.Instance.BXSaveEvent ("Garage", "BuyItemAverage", "Bought_20", "N/A");
		}else if(promedioCompra==25){
			Configuration.Instance.BXSaveEvent ("Garage", "BuyItemAverage", "Bought_25", "N/A");
		}
	}
}

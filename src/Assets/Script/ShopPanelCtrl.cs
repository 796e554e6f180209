/*
 * Builds and drives a two-tab shop panel: one tab lists roles that can be unlocked and selected,
 * the other lists power-ups bought with ads, real-money purchases or coins. Awake finds the UI
 * pieces and fills both scroll lists once from the ReadXml tables, storing each item's key in a
 * GameObject name so click handlers and refreshes can parse it back. Each time the panel is
 * enabled, OnEnable shows the power-up tab and recomputes every button's label, sprite and
 * interactable state from LoadSaveXML data. Purchases change the LoadSaveXML singletons, save the
 * matching XML files, update the main UI and open the GetPanel or TipPanel. Ad and store purchases
 * finish asynchronously through single callback slots on BaseConfigs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System;
using UnityEngine.SceneManagement;

/// <summary>
/// UIMoveTo and UIScaleToAnimation are called without a receiver and are not defined here, so they
/// come from the UIManage base.
/// </summary>
public class ShopPanelCtrl : UIManage {

	/// <summary>
	/// Root of the panel's visuals; both tab buttons and both scroll views are looked up under it.
	/// </summary>
	GameObject bg;
	Button btn_role;
	Button btn_power;

	//RoleShop
	GameObject roleScroll;
	/// <summary>
	/// Content object of the role ScrollRect; every role item is parented here.
	/// </summary>
	GameObject rolePool;
	/// <summary>
	/// One buy button per role, renamed to the role's key string in LoadRoleShop, in the order the
	/// m_roleShop keys were enumerated.
	/// </summary>
	List<Button> roleBuyBtnList = new List<Button>();
	/// <summary>
	/// Button of the role currently selected in playerConfigsData.role; it is switched back to
	/// "Use" whenever another role becomes selected.
	/// </summary>
	Button usingBtn;
	/// <summary>
	/// Counts role items from 1 and is only passed to ShowDividingLine; it is never reset, and
	/// Awake fills the list once per object.
	/// </summary>
	int roleIndex = 0;

	//PowerUpsShop
	GameObject powerUpsScroll;
	GameObject powerUpsPool;
	/// <summary>
	/// Holds each power-up item's BtnView child, whose parent is renamed to the power-up key.
	/// </summary>
	List<GameObject> powerUpsBuyBtnList = new List<GameObject>();
	int powerUpsIndex = 0;

	/// <summary>
	/// Unity runs Awake before the first OnEnable, so both lists are filled before OnEnable
	/// refreshes their buttons.
	/// </summary>
	void Awake(){
		bg = transform.Find ("BG").gameObject;
		btn_role = bg.transform.Find ("Btn_role").GetComponent<Button> ();
		btn_power = bg.transform.Find ("Btn_power").GetComponent<Button> ();
		btn_role.onClick.AddListener (Btn_roleClick);
		btn_power.onClick.AddListener (Btn_powerClick);

		roleScroll = bg.transform.Find ("RoleScroll").gameObject;
		rolePool = roleScroll.transform.Find("Viewport/Content").gameObject;

		powerUpsScroll = bg.transform.Find ("PowerUpsScroll").gameObject;
		powerUpsPool = powerUpsScroll.transform.Find("Viewport/Content").gameObject;

		// Both shops are built once here; later openings only refresh states through OnEnable.
		LoadRoleShop ();
		LoadPowerUpsShop ();
	}

	/// <summary>
	/// Runs on every activation, so button states are recomputed from the saved data each time the
	/// panel opens.
	/// </summary>
	void OnEnable(){
		// The panel always opens on the power-up tab; this also plays the click sound and starts
		// the slide animation.
		Btn_powerClick ();
		// Grows the panel vertically from 1% to full height over 0.2 seconds.
		UIScaleToAnimation (bg,new Vector3(1,0.01f,1),new Vector3(1,1,1), 0.2f);
		EnableUpdateRoleBtn ();
		EnableUpdateUpsPropBtn ();
	}

	/// <summary>
	/// Switches to the role tab by sliding the role list in from the left while the power-up list
	/// slides out to the right.
	/// </summary>
	void Btn_roleClick(){
		MonoSingleton<AudioManage>.GetInstance ().PlaySound ("Prefab/Sound/ClickBtn");
		roleScroll.SetActive (true);
		// Both tabs are locked during the slide; only the tab being left is unlocked in the
		// completion callback, so the active tab cannot be clicked again.
		btn_role.interactable = false;
		btn_power.interactable = false;
		// Start x is minus half the screen minus half the scroll width, which puts the list just
		// off the left edge; with a 1080-pixel screen and a 900-wide list it moves from -990 to 0.
		UIMoveTo(roleScroll,new Vector3(-(Screen.width*0.5f+(roleScroll.GetComponent<RectTransform>().rect.width*0.5f)),0,0),Vector3.zero, 0.2f);
		// The outgoing list is deactivated only after its 0.2-second move finishes, so it stays
		// visible while sliding away.
		UIMoveTo (powerUpsScroll,Vector3.zero,new Vector3(Screen.width*0.5f+(powerUpsScroll.GetComponent<RectTransform>().rect.width*0.5f),0,0),0.2f,() => {
			powerUpsScroll.SetActive(false);
			btn_power.interactable = true;
		});
		// The selected tab takes the NotClick sprite and the other the CanClick sprite.
		btn_role.GetComponent<Image>().sprite = ChangeBtnSprite("btn_biaoqianNotClick");
		btn_power.GetComponent<Image>().sprite = ChangeBtnSprite("btn_biaoqianCanClick");
		// SetNativeSize resizes each tab image to its new sprite's pixel size.
		btn_role.GetComponent<Image>().SetNativeSize ();
		btn_power.GetComponent<Image>().SetNativeSize ();
	}

	/// <summary>
	/// Mirror of Btn_roleClick: the power-up list slides in from the right and the role list slides
	/// out to the left.
	/// </summary>
	void Btn_powerClick(){
		MonoSingleton<AudioManage>.GetInstance ().PlaySound ("Prefab/Sound/ClickBtn");
		powerUpsScroll.SetActive (true);
		btn_role.interactable = false;
		btn_power.interactable = false;
		UIMoveTo (powerUpsScroll, new Vector3 (Screen.width * 0.5f + (powerUpsScroll.GetComponent<RectTransform> ().rect.width * 0.5f), 0, 0), Vector3.zero, 0.2f);
		// This evaluates to the same off-screen value as the role tab's start position,
		// -(Screen.width/2 + width/2).
		UIMoveTo(roleScroll,Vector3.zero,new Vector3(-Screen.width*0.5f+(-roleScroll.GetComponent<RectTransform>().rect.width*0.5f),0,0),0.2f,()=>{
			roleScroll.SetActive (false);
			btn_role.interactable = true;
		});
		btn_role.GetComponent<Image>().sprite = ChangeBtnSprite("btn_biaoqianCanClick");
		btn_power.GetComponent<Image>().sprite = ChangeBtnSprite("btn_biaoqianNotClick");
		btn_role.GetComponent<Image>().SetNativeSize ();
		btn_power.GetComponent<Image>().SetNativeSize ();
	}

	/// Role Shop
	void LoadRoleShop(){
		// Instantiates one RoleShopItem per entry in the role table and fills its name,
		// description, icon and buy button.
		foreach (int _key in Singleton<ReadXml>.GetInstance().m_roleShop.Keys) {
			// Incremented before use, so the first item gets index 1.
			roleIndex++;
			GameObject go = Instantiate (Resources.Load ("Prefab/UI/RoleShopItem")) as GameObject;
			// worldPositionStays is true, so the scale is reset to one afterwards to undo any
			// parent scaling.
			go.transform.SetParent (rolePool.transform, true);
			go.transform.localScale = Vector3.one;
			go.transform.Find ("Text_name").GetComponent<Text> ().text = Singleton<ReadXml>.GetInstance().m_roleShop[_key].name;
			// skill_display is a ';'-separated list; the parts are shown one per line in
			// Text_display, which is cleared first.
			string _skillDis = Singleton<ReadXml>.GetInstance ().m_roleShop [_key].skill_display;
			go.transform.Find ("Text_display").GetComponent<Text> ().text = string.Empty;
			if (_skillDis != string.Empty) {
				string[] _disArr = _skillDis.Split (';');
				// With several parts they are joined by newlines, so "A;B;C" becomes "A\nB\nC"; a
				// single part is shown unless it is "-1", which leaves the text empty.
				if (_disArr.Length > 1) {
					for (int i = 0; i < _disArr.Length; i++) {
						if (i == 0) {
							go.transform.Find ("Text_display").GetComponent<Text> ().text += _disArr [i];
						} else {
							go.transform.Find ("Text_display").GetComponent<Text> ().text += "\n" + _disArr[i];
						}
					}
				} else {
					if (_disArr[0] != "-1") {
						go.transform.Find ("Text_display").GetComponent<Text> ().text = _disArr[0];
					}
				}
			}
			// The role icon sprite is loaded by role id under Image/UI/ShopKarts.
			go.transform.Find ("RoleIcon").GetComponent<Image> ().sprite = Resources.Load ("Image/UI/ShopKarts/" + Singleton<ReadXml>.GetInstance ().m_roleShop [_key].id, typeof(Sprite)) as Sprite;
			go.transform.Find ("RoleIcon").GetComponent<Image> ().SetNativeSize ();
			// Renaming the buy button to the key string lets later code find it by key and parse
			// the key back from its name.
			go.transform.Find ("Btn_jinBiBuy").name = _key.ToString();
			// The listener looks the button up again by name at click time and parses the key from
			// that name.
			go.transform.Find (_key.ToString ()).GetComponent<Button> ().onClick.AddListener (() => {
				Btn_buyClick (go.transform.Find (_key.ToString ()).GetComponent<Button> (), int.Parse (go.transform.Find (_key.ToString ()).name));
			});
			// The button is listed after being renamed, so EnableUpdateRoleBtn can turn its name
			// back into the role key.
			roleBuyBtnList.Add (go.transform.Find (_key.ToString ()).GetComponent<Button> ());
			// Turns on this item's divider lines according to its 1-based position.
			ShowDividingLine (roleIndex, go);
		}
	}

	/// <summary>
	/// Sets label, colour, sprite and interactable state of every role button from its unlock_type,
	/// ownership and the selected role, and records the selected role's button in usingBtn.
	/// </summary>
	void EnableUpdateRoleBtn(){
		for (int i = 0; i < roleBuyBtnList.Count; i++) {
			// Unlock types other than -1, 1 and 2 leave the button as the prefab set it.
			switch (Singleton<ReadXml>.GetInstance().m_roleShop[int.Parse(roleBuyBtnList[i].name)].unlock_type) {
			// Type -1 does not check ownership: the role is shown as Using when selected and as
			// Use otherwise.
			case -1:
				if (Singleton<LoadSaveXML>.GetInstance ().playerConfigsData.role == int.Parse (roleBuyBtnList [i].name)) {
					RoleBuyBtnShowText_notBuyDis (roleBuyBtnList[i], "Using", false,false,ChangeBtnSprite("btn_all_blue_medium"));
					usingBtn = roleBuyBtnList [i];
				} else {
					RoleBuyBtnShowText_notBuyDis (roleBuyBtnList[i], "Use", false,true,ChangeBtnSprite("btn_all_green_medium"));
				}
				break;
			// Type 1: owned roles show Use or Using; unowned roles depend on whether their unlock
			// level has been passed.
			case 1:
				if (Singleton<LoadSaveXML>.GetInstance ().GetRoleIsHaveData (int.Parse (roleBuyBtnList [i].name)).isHave == 1) {
					if (Singleton<LoadSaveXML>.GetInstance ().playerConfigsData.role == int.Parse (roleBuyBtnList [i].name)) {
						RoleBuyBtnShowText_notBuyDis (roleBuyBtnList[i], "Using", false,false,ChangeBtnSprite("btn_all_blue_medium"));
						usingBtn = roleBuyBtnList [i];
					} else {
						RoleBuyBtnShowText_notBuyDis (roleBuyBtnList[i], "Use", false,true,ChangeBtnSprite("btn_all_green_medium"));
					}
				} else {
					// unlock_level is the level whose isPass flag gates buying this role.
					var level = Singleton<ReadXml>.GetInstance ().m_roleShop [int.Parse (roleBuyBtnList [i].name)].unlock_level;
					// Once the level is passed, the price (unlock_consume) is shown in Text_num
					// with the icon and the button can be clicked; otherwise the greyed
					// unlock_display text is shown and the button is disabled.
					if (Singleton<LoadSaveXML>.GetInstance ().GetLevelStarData (level).isPass == 1) {
						RoleBuyBtnShowText_num (roleBuyBtnList [i], Singleton<ReadXml>.GetInstance ().m_roleShop [int.Parse (roleBuyBtnList [i].name)].unlock_consume.ToString (),true,ChangeBtnSprite("btn_all_green_medium"));
					} else {
						RoleBuyBtnShowText_notBuyDis (roleBuyBtnList [i], Singleton<ReadXml>.GetInstance ().m_roleShop [int.Parse (roleBuyBtnList [i].name)].unlock_display,true,false,ChangeBtnSprite("btn_all_hui_medium"));
					}
				}
				break;
			// Type 2: unowned roles show a progress count of collected chips against
			// unlock_consume.
			case 2:
				if (Singleton<LoadSaveXML>.GetInstance ().GetRoleIsHaveData (int.Parse (roleBuyBtnList [i].name)).isHave == 1) {
					if (Singleton<LoadSaveXML>.GetInstance ().playerConfigsData.role == int.Parse (roleBuyBtnList [i].name)) {
						RoleBuyBtnShowText_notBuyDis (roleBuyBtnList[i], "Using", false,false,ChangeBtnSprite("btn_all_blue_medium"));
						usingBtn = roleBuyBtnList [i];
					} else {
						RoleBuyBtnShowText_notBuyDis (roleBuyBtnList[i], "Use", false,true,ChangeBtnSprite("btn_all_green_medium"));
					}
				} else {
					// Example: with 3 chips and unlock_consume 5 the label reads unlock_display +
					// "(3/5)" in grey and the button is disabled; from 5 chips it turns white and
					// clickable.
					if (Singleton<LoadSaveXML>.GetInstance ().GetRoleIsHaveData (int.Parse (roleBuyBtnList [i].name)).chips >= Singleton<ReadXml>.GetInstance ().m_roleShop [int.Parse (roleBuyBtnList [i].name)].unlock_consume) {
						RoleBuyBtnShowText_notBuyDis (roleBuyBtnList [i], Singleton<ReadXml>.GetInstance ().m_roleShop [int.Parse (roleBuyBtnList [i].name)].unlock_display + "(" + Singleton<LoadSaveXML>.GetInstance ().GetRoleIsHaveData(int.Parse (roleBuyBtnList [i].name)).chips + "/" + Singleton<ReadXml>.GetInstance ().m_roleShop [int.Parse (roleBuyBtnList [i].name)].unlock_consume + ")",false,true,ChangeBtnSprite("btn_all_green_medium"));
					} else {
						RoleBuyBtnShowText_notBuyDis (roleBuyBtnList [i], Singleton<ReadXml>.GetInstance ().m_roleShop [int.Parse (roleBuyBtnList [i].name)].unlock_display + "(" + Singleton<LoadSaveXML>.GetInstance ().GetRoleIsHaveData(int.Parse (roleBuyBtnList [i].name)).chips + "/" + Singleton<ReadXml>.GetInstance ().m_roleShop [int.Parse (roleBuyBtnList [i].name)].unlock_consume + ")",true,false,ChangeBtnSprite("btn_all_hui_medium"));
					}
				}
				break;
			}
		}
	}

	///<summary>设置角色商店按钮的UI ,暂时啥时候价格在按钮上显示就激活text_num即可 ,如下RoleBuyBtnShowText_num方法各参数解释:RoleBuyBtnChange(按钮组件;显示不关闭的text是否灰色;显示不关闭的text内容;text_num是否激活;text_num内容文字UI)</summary>
	void RoleBuyBtnShowText_notBuyDis(Button _rBtn,string _texStr,bool _isTextColorHui,bool _isCanClick,Sprite _rBtnSprite){
		// Shows only Text_notBuyDis: Text_num is cleared and hidden, and the Icon is hidden.
		RoleBuyBtnChange (_rBtn,true,_texStr,_isTextColorHui,false, string.Empty,false,null,_isCanClick,_rBtnSprite);
	}

	/// <summary>
	/// Shows only Text_num with the Icon; Text_notBuyDis is hidden and cleared.
	/// </summary>
	void RoleBuyBtnShowText_num(Button _rBtn,string _texStr,bool _isCanClick,Sprite _rBtnSprite){
		RoleBuyBtnChange (_rBtn,false, string.Empty,false,true, _texStr,true,null,_isCanClick,_rBtnSprite);
	}

	/// <summary>
	/// Both wrappers pass null for _iconSprite, so the Icon keeps the sprite it already has; a null
	/// _rBtnSprite keeps the button's current sprite.
	/// </summary>
	void RoleBuyBtnChange(Button _rBtn,bool _isShowText_notBuyDis, string _tex_notButDisStr, bool _tex_notButDisColorHui, bool _isShowText_num, string _tex_numStr, bool _isShowIcon, Sprite _iconSprite, bool _rBtnInteractable,Sprite _rBtnSprite = null){
		_rBtn.interactable = _rBtnInteractable;
		_rBtn.transform.Find ("Text_notBuyDis").gameObject.SetActive(_isShowText_notBuyDis);
		// Cleared first because the multi-part branch appends with +=, and an empty input should
		// leave no old text behind.
		_rBtn.transform.Find ("Text_notBuyDis").GetComponent<Text> ().text = string.Empty;
		// A grey label is drawn dark grey without its Outline; otherwise it is white with the
		// Outline on.
		if (_tex_notButDisColorHui) {
			_rBtn.transform.Find ("Text_notBuyDis").GetComponent<Text> ().color = new Color (0.2f, 0.2f, 0.2f, 1);
			_rBtn.transform.Find ("Text_notBuyDis").GetComponent<Outline> ().enabled = false;
		} else {
			_rBtn.transform.Find ("Text_notBuyDis").GetComponent<Text> ().color = new Color (1, 1, 1, 1);
			_rBtn.transform.Find ("Text_notBuyDis").GetComponent<Outline> ().enabled = true;
		}
		// ';'-separated parts are shown one per line at font size 40, so "A;B" becomes "A\nB"; a
		// single part uses size 65.
		if (_tex_notButDisStr != string.Empty) {
			string[] _disArr = _tex_notButDisStr.Split (';');
			if (_disArr.Length > 1) {
				_rBtn.transform.Find ("Text_notBuyDis").GetComponent<Text> ().fontSize = 40;
				for (int i = 0; i < _disArr.Length; i++) {
					if (i == 0) {
						_rBtn.transform.Find ("Text_notBuyDis").GetComponent<Text> ().text += _disArr [i];
					} else {
						_rBtn.transform.Find ("Text_notBuyDis").GetComponent<Text> ().text += "\n" + _disArr[i];
					}
				}
			} else {
				_rBtn.transform.Find ("Text_notBuyDis").GetComponent<Text> ().text = _disArr[0];
				_rBtn.transform.Find ("Text_notBuyDis").GetComponent<Text> ().fontSize = 65;
			}
		}
		// Text_num is always overwritten, so hiding it also clears its old value.
		_rBtn.transform.Find ("Text_num").gameObject.SetActive (_isShowText_num);
		_rBtn.transform.Find ("Text_num").GetComponent<Text> ().text = _tex_numStr;
		_rBtn.transform.Find ("Text_num").GetComponent<Text> ().fontSize = 65;
		_rBtn.transform.Find ("Icon").gameObject.SetActive (_isShowIcon);
		if (_iconSprite != null) {
			_rBtn.transform.Find ("Icon").GetComponent<Image> ().sprite = _iconSprite;
		}
		if (_rBtnSprite != null) {
			_rBtn.GetComponent<Image> ().sprite = _rBtnSprite;
		}
	}

	/// <summary>
	/// Loads a sprite from Resources under Image/UI; Resources.Load returns null if nothing is
	/// found at the path.
	/// </summary>
	Sprite ChangeBtnSprite(string _path){
		return Resources.Load ("Image/UI/" + _path, typeof(Sprite)) as Sprite;
	}

	/// <summary>
	/// Selects an owned role, or tries to buy an unowned one with coins or chips depending on its
	/// unlock_type.
	/// </summary>
	void Btn_buyClick(Button _btnBuy,int _key){
		MonoSingleton<AudioManage>.GetInstance ().PlaySound ("Prefab/Sound/ClickBtn");
		// An owned role is only selected: the old Using button returns to Use, this one becomes
		// Using, and only the player config is saved.
		if (Singleton<LoadSaveXML>.GetInstance ().GetRoleIsHaveData(_key).isHave == 1) {
			Singleton<LoadSaveXML>.GetInstance ().playerConfigsData.role = _key;
			// usingBtn must already point to a button here; EnableUpdateRoleBtn sets it when one
			// role matches the selected role.
			RoleBuyBtnShowText_notBuyDis (usingBtn, "Use",false,true,ChangeBtnSprite("btn_all_green_medium"));
			RoleBuyBtnShowText_notBuyDis (_btnBuy, "Using",false,false,ChangeBtnSprite("btn_all_blue_medium"));
			usingBtn = _btnBuy;
			Singleton<LoadSaveXML>.GetInstance().PlayerConfigsXml(LoadSaveXML.OperationXMLType.SAVE);
		} else {
			// Unowned roles with an unlock type other than 1 or 2 do nothing when clicked.
			switch (Singleton<ReadXml>.GetInstance ().m_roleShop [_key].unlock_type) {
			case 1:
				// Type 1 pays with the coin count: unlock_consume is subtracted from the coins
				// item only when enough coins are held, then BuyChange saves the items file that
				// holds the new coin total.
				if (Singleton<LoadSaveXML>.GetInstance ().GetItemsPropData (BaseConfigs.PROP_COINS).number >= Singleton<ReadXml>.GetInstance ().m_roleShop [_key].unlock_consume) {
					Singleton<LoadSaveXML>.GetInstance ().GetItemsPropData (BaseConfigs.PROP_COINS).number -= Singleton<ReadXml>.GetInstance ().m_roleShop [_key].unlock_consume;
					BuyChange (_key,_btnBuy);
					// Refreshes the main UI's coin display after the deduction.
					Singleton<BaseConfigs>.GetInstance ().mainUI_gameObject.GetComponent<MainUICtrl> ().ChangeMoneyDis ();
				}else{
					Btn_powerClick();
					Singleton<BaseConfigs>.GetInstance().mainUI_gameObject.GetComponent<MainUICtrl>().GetPanel("TipPanel").gameObject.SetActive(true);
					Singleton<BaseConfigs>.GetInstance().mainUI_gameObject.GetComponent<MainUICtrl>().GetPanel("TipPanel").GetComponent<TipPanelCtrl>().InitState(BaseConfigs.PROP_COINS);
				}
				break;
			case 2:
				// Type 2 pays with this role's own chip count, which BuyChange saves through
				// RoleIsHaveDataXml.
				if (Singleton<LoadSaveXML>.GetInstance ().GetRoleIsHaveData(_key).chips >= Singleton<ReadXml>.GetInstance ().m_roleShop [_key].unlock_consume) {
					Singleton<LoadSaveXML>.GetInstance ().GetRoleIsHaveData(_key).chips -= Singleton<ReadXml>.GetInstance ().m_roleShop [_key].unlock_consume;
					BuyChange(_key,_btnBuy);
				}else{
					Btn_powerClick();
					Singleton<BaseConfigs>.GetInstance().mainUI_gameObject.GetComponent<MainUICtrl>().GetPanel("TipPanel").gameObject.SetActive(true);
					Singleton<BaseConfigs>.GetInstance().mainUI_gameObject.GetComponent<MainUICtrl>().GetPanel("TipPanel").GetComponent<TipPanelCtrl>().InitState(BaseConfigs.PROP_COINS);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Marks the role as owned, selects it, moves the Using state to its button, saves three XML
	/// files and opens the GetPanel with the role's icon and name.
	/// </summary>
	void BuyChange(int _key,Button _btnBuy){
		// These changes are made to the LoadSaveXML objects in memory before the saves below write
		// them out.
		Singleton<LoadSaveXML>.GetInstance ().GetRoleIsHaveData (_key).isHave = 1;
		Singleton<LoadSaveXML>.GetInstance ().playerConfigsData.role = _key;
		RoleBuyBtnShowText_notBuyDis (usingBtn, "Use",false,true,ChangeBtnSprite("btn_all_green_medium"));
		RoleBuyBtnShowText_notBuyDis (_btnBuy, "Using",false,false,ChangeBtnSprite("btn_all_blue_medium"));
		usingBtn = _btnBuy;
		// Player config holds the selected role, RoleIsHaveData holds ownership and chips, and
		// ItemsPropData holds the coin balance.
		Singleton<LoadSaveXML>.GetInstance ().PlayerConfigsXml (LoadSaveXML.OperationXMLType.SAVE);
		Singleton<LoadSaveXML>.GetInstance ().RoleIsHaveDataXml (LoadSaveXML.OperationXMLType.SAVE);
		Singleton<LoadSaveXML>.GetInstance ().ItemsPropDataXml (LoadSaveXML.OperationXMLType.SAVE);
		// The GetPanel is activated before InitState so it shows the new role's icon and name.
		Singleton<BaseConfigs>.GetInstance().mainUI_gameObject.GetComponent<MainUICtrl>().GetPanel("GetPanel").gameObject.SetActive(true);
		Singleton<BaseConfigs>.GetInstance().mainUI_gameObject.GetComponent<MainUICtrl>().GetPanel("GetPanel").GetComponent<GetPanelCtrl>().InitState("Image/UI/ShopKarts/" + _key,Singleton<ReadXml>.GetInstance ().m_roleShop [_key].name,string.Empty);
	}

	/// PowerUpsShop
	void LoadPowerUpsShop(){
		// Builds one item per power-up from the same RoleShopItem prefab, hiding its role-only
		// parts and enabling a buy button for each listed buy type.
		foreach(int _key in Singleton<ReadXml>.GetInstance().m_powerUpsShop.Keys){
			powerUpsIndex ++;
			// The role prefab is reused: Text_display and the role buy button are hidden and
			// BtnView holds the power-up buttons.
			GameObject go = Instantiate (Resources.Load ("Prefab/UI/RoleShopItem")) as GameObject;
			go.transform.SetParent (powerUpsPool.transform, true);
			go.transform.localScale = Vector3.one;
			go.transform.Find ("Text_name").GetComponent<Text> ().text = Singleton<ReadXml>.GetInstance ().m_powerUpsShop [_key].name;
			go.transform.Find ("Text_display").gameObject.SetActive (false);
			go.transform.Find ("Btn_jinBiBuy").gameObject.SetActive (false);
			go.transform.Find ("BtnView").gameObject.SetActive (true);
			// Power-up icons come from Image/UI plus the table's icon path and are forced to
			// 150x150 instead of native size.
			go.transform.Find ("RoleIcon").GetComponent<Image> ().sprite = Resources.Load ("Image/UI/" + Singleton<ReadXml>.GetInstance ().m_powerUpsShop [_key].icon, typeof(Sprite)) as Sprite;
			go.transform.Find ("RoleIcon").GetComponent<RectTransform> ().sizeDelta = new Vector2 (150, 150);
			// The whole item is named after the key; EnableUpdateUpsPropBtn reads it through
			// BtnView's parent and the click lambdas parse it from go.name.
			go.name = _key.ToString ();
			string _buyType = Singleton<ReadXml>.GetInstance ().m_powerUpsShop [_key].buy_type;
			if (_buyType != string.Empty) {
				// buy_type is a ';'-separated list of "1" (ads), "2" (money) and "3" (coins); each
				// listed type activates its button, and any other value is ignored.
				string[] _btArrs = _buyType.Split (';');
				for (int i = 0; i < _btArrs.Length; i++) {
					switch (_btArrs [i]) {
					case "1":
						go.transform.Find ("BtnView/Viewport/Content/Btn_adsBuy").gameObject.SetActive (true);
						// Below 10 the ad reward fits on one line at size 55, for example
						// "Free+5"; from 10 it is split as "Free\n+12".
						if (Singleton<ReadXml>.GetInstance ().m_powerUpsShop [_key].ads_number < 10) {
							go.transform.Find ("BtnView/Viewport/Content/Btn_adsBuy").GetComponentInChildren<Text> ().text = "Free+" + Singleton<ReadXml>.GetInstance ().m_powerUpsShop [_key].ads_number;
							go.transform.Find ("BtnView/Viewport/Content/Btn_adsBuy").GetComponentInChildren<Text> ().fontSize = 55;
						} else {
							go.transform.Find ("BtnView/Viewport/Content/Btn_adsBuy").GetComponentInChildren<Text> ().text = "Free\n+" + Singleton<ReadXml>.GetInstance ().m_powerUpsShop [_key].ads_number;
						}
						go.transform.Find ("BtnView/Viewport/Content/Btn_adsBuy").GetComponent<Button> ().onClick.AddListener (() => {
							Btn_adsBuyClick (int.Parse (go.name), go.transform.Find ("BtnView/Viewport/Content/Btn_adsBuy").GetComponent<Button> ());
						});
						break;
					case "2":
						go.transform.Find ("BtnView/Viewport/Content/Btn_moneyBuy").gameObject.SetActive (true);
						// money_number -2 shows just "$" and the price at size 65; any other value
						// adds a second line "+" and money_number.
						if (Singleton<ReadXml>.GetInstance ().m_powerUpsShop [_key].money_number == -2) {
							go.transform.Find ("BtnView/Viewport/Content/Btn_moneyBuy").GetComponentInChildren<Text> ().text = "$" + Singleton<ReadXml>.GetInstance ().m_powerUpsShop [_key].money_price;
							go.transform.Find ("BtnView/Viewport/Content/Btn_moneyBuy").GetComponentInChildren<Text> ().fontSize = 65;
						}else {
							go.transform.Find ("BtnView/Viewport/Content/Btn_moneyBuy").GetComponentInChildren<Text> ().text = "$" + Singleton<ReadXml>.GetInstance ().m_powerUpsShop [_key].money_price + "\n+" + Singleton<ReadXml>.GetInstance ().m_powerUpsShop [_key].money_number;
						}
						go.transform.Find ("BtnView/Viewport/Content/Btn_moneyBuy").GetComponent<Button> ().onClick.AddListener (() => {
							Btn_moneyBuyClick (int.Parse (go.name), go.transform.Find ("BtnView/Viewport/Content/Btn_moneyBuy").GetComponent<Button> ());
						});
						break;
					case "3":
						go.transform.Find ("BtnView/Viewport/Content/Btn_jinBiBuy").gameObject.SetActive (true);
						// coins_number -1 shows the coin price with "To max" instead of an amount.
						if (Singleton<ReadXml>.GetInstance ().m_powerUpsShop [_key].coins_number == -1) {
							go.transform.Find ("BtnView/Viewport/Content/Btn_jinBiBuy").GetComponentInChildren<Text> ().text = Singleton<ReadXml>.GetInstance ().m_powerUpsShop [_key].coins_price + "\nTo max";
						}else {
							go.transform.Find ("BtnView/Viewport/Content/Btn_jinBiBuy").GetComponentInChildren<Text> ().text = Singleton<ReadXml>.GetInstance ().m_powerUpsShop [_key].coins_price + "\n+" + Singleton<ReadXml>.GetInstance ().m_powerUpsShop [_key].coins_number;
						}
						go.transform.Find ("BtnView/Viewport/Content/Btn_jinBiBuy").GetComponent<Button> ().onClick.AddListener (() => {
							Btn_coinsBuyClick (int.Parse (go.name), go.transform.Find ("BtnView/Viewport/Content/Btn_jinBiBuy").GetComponent<Button> ());
						});
						break;
					default:
						break;
					}
				}
				// A single buy button gets 70 units of top padding in the grid.
				if (_btArrs.Length == 1) {
					go.transform.Find ("BtnView/Viewport/Content").GetComponent<GridLayoutGroup> ().padding.top = 70;
				}
			}
			// BtnView is listed even when buy_type is empty; such entries are skipped by
			// EnableUpdateUpsPropBtn.
			powerUpsBuyBtnList.Add (go.transform.Find ("BtnView").gameObject);
			ShowDividingLine (powerUpsIndex,go);
		}
	}

	/// <summary>
	/// For each power-up and each of its buy types, greys out and disables the button once the
	/// owned count reaches max_number; otherwise it applies the rules for that type.
	/// </summary>
	void EnableUpdateUpsPropBtn(){
		for (int i = 0; i < powerUpsBuyBtnList.Count; i++) {
			// The key comes from the item root's name, set in LoadPowerUpsShop.
			int _key = int.Parse (powerUpsBuyBtnList [i].transform.parent.name);
			string _buyType = Singleton<ReadXml>.GetInstance ().m_powerUpsShop [_key].buy_type;
			if (_buyType != string.Empty) {
				string[] _btArrs = _buyType.Split (';');
				for (int j = 0; j < _btArrs.Length; j++) {
					switch (_btArrs [j]) {
					case "1":
						// The cap test is max_number <= owned number, so owning exactly max_number
						// already disables the button.
						if (Singleton<ReadXml>.GetInstance().m_powerUpsShop [_key].max_number <= Singleton<LoadSaveXML>.GetInstance ().GetItemsPropData (_key).number) {
							AllBtnCanClickChange (powerUpsBuyBtnList [i], "Btn_adsBuy", "btn_all_hui_medium", false);
						} else {
							// Shield, coins and energy also have a per-player count of remaining
							// ad rewards; when it reaches zero the ad button is disabled, and
							// otherwise it is left as it is.
							switch (_key) {
							case BaseConfigs.PROP_SHIELD:
								if (Singleton<LoadSaveXML>.GetInstance().playerConfigsData.adsShieldTimes <= 0) {
									AllBtnCanClickChange (powerUpsBuyBtnList [i], "Btn_adsBuy", "btn_all_hui_medium", false);
								}
								break;
							case BaseConfigs.PROP_COINS:
								if (Singleton<LoadSaveXML>.GetInstance().playerConfigsData.adsCoinsTimes <= 0) {
									AllBtnCanClickChange (powerUpsBuyBtnList [i], "Btn_adsBuy", "btn_all_hui_medium", false);
								}
								break;
							case BaseConfigs.PROP_ENERGY:
								if (Singleton<LoadSaveXML>.GetInstance().playerConfigsData.adsEnergyTimes <= 0) {
									AllBtnCanClickChange (powerUpsBuyBtnList [i], "Btn_adsBuy", "btn_all_hui_medium", false);
								}
								break;
							// Other power-ups below their cap get an enabled blue ad button.
							default:
								AllBtnCanClickChange (powerUpsBuyBtnList [i], "Btn_adsBuy", "btn_all_blue_medium",true);
								break;
							}
						}
						break;
					case "2":
						// Money and coin buttons are green and enabled below the cap, grey and
						// disabled at or above it.
						if (Singleton<ReadXml>.GetInstance().m_powerUpsShop [_key].max_number <= Singleton<LoadSaveXML>.GetInstance ().GetItemsPropData (_key).number) {
							AllBtnCanClickChange (powerUpsBuyBtnList [i], "Btn_moneyBuy", "btn_all_hui_medium",false);
						} else {
							AllBtnCanClickChange (powerUpsBuyBtnList [i], "Btn_moneyBuy", "btn_all_green_medium",true);
						}
						break;
					case "3":
						if (Singleton<ReadXml>.GetInstance().m_powerUpsShop [_key].max_number <= Singleton<LoadSaveXML>.GetInstance ().GetItemsPropData (_key).number) {
							AllBtnCanClickChange (powerUpsBuyBtnList [i], "Btn_jinBiBuy", "btn_all_hui_medium",false);
						} else {
							AllBtnCanClickChange (powerUpsBuyBtnList [i], "Btn_jinBiBuy", "btn_all_green_medium",true);
						}
						break;
					default:
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// _btnName is looked up under Viewport/Content of the BtnView passed in.
	/// </summary>
	void AllBtnCanClickChange(GameObject _gObj, string _btnName, string _imaPath, bool _isCanClick){
		_gObj.transform.Find ("Viewport/Content/" + _btnName).GetComponent<Button> ().interactable = _isCanClick;
		_gObj.transform.Find ("Viewport/Content/" + _btnName).GetComponent<Image> ().sprite = ChangeBtnSprite (_imaPath);
	}

	/// <summary>
	/// Stores a reward callback on BaseConfigs and then asks SdksManager to show a video; the
	/// reward is only granted when that callback runs.
	/// </summary>
	void Btn_adsBuyClick(int _key,Button _buyBtn){
		MonoSingleton<AudioManage>.GetInstance ().PlaySound ("Prefab/Sound/ClickBtn");

		if (Singleton<LoadSaveXML>.GetInstance().GetItemsPropData(_key).isOnceBuy == 1) {
		}else {
			// videoCallback is a single slot, so each click replaces any callback stored by an
			// earlier click.
			Singleton<BaseConfigs>.GetInstance().videoCallback = () =>
			{
				// The cap is checked again when the callback runs, so a count that reached
				// max_number meanwhile receives nothing.
				if (Singleton<ReadXml>.GetInstance().m_powerUpsShop[_key].max_number > Singleton<LoadSaveXML>.GetInstance().GetItemsPropData(_key).number) {
					Singleton<LoadSaveXML>.GetInstance().GetItemsPropData(_key).number += Singleton<ReadXml>.GetInstance().m_powerUpsShop[_key].ads_number;
					switch (_key) {
					case BaseConfigs.PROP_SHIELD:
						// Each granted ad reward lowers that power-up's remaining ad count by one;
						// EnableUpdateUpsPropBtn disables the button once it is 0 or less.
						Singleton<LoadSaveXML>.GetInstance().playerConfigsData.adsShieldTimes--;
						break;
					case BaseConfigs.PROP_COINS:
						Singleton<LoadSaveXML>.GetInstance().playerConfigsData.adsCoinsTimes--;
						break;
					case BaseConfigs.PROP_ENERGY:
						Singleton<LoadSaveXML>.GetInstance().playerConfigsData.adsEnergyTimes--;
						// Energy changes through the TimeManage singleton, which is re-initialised
						// after the count increases.
						MonoSingleton<TimeManage>.GetInstance ().InitEnergyState ();
						break;
					default:
						break;
					}
					// The ad counters live in the player config, which is saved here;
					// BuyPropChange then saves the item counts.
					Singleton<LoadSaveXML>.GetInstance ().PlayerConfigsXml (LoadSaveXML.OperationXMLType.SAVE);
					BuyPropChange (_key, _buyBtn,Singleton<ReadXml>.GetInstance().m_powerUpsShop[_key].ads_number.ToString());
				}
			};
			// An empty string is passed to ShowVideo.
			SdksManager.instance.ShowVideo (string.Empty);
		}
	}

	/// <summary>
	/// Starts a store purchase through PurchaseManager and handles the result in purchaseCallback,
	/// which is set before the purchase call.
	/// </summary>
	void Btn_moneyBuyClick(int _key,Button _buyBtn){
		MonoSingleton<AudioManage>.GetInstance ().PlaySound ("Prefab/Sound/ClickBtn");
		// For items flagged isOnceBuy, the callback only acts when the returned id parses to
		// PROP_REMOVEADS, setting isHave and adding one to its count.
		if (Singleton<LoadSaveXML>.GetInstance().GetItemsPropData(_key).isOnceBuy == 1) {
			Singleton<BaseConfigs>.GetInstance().purchaseCallback = delegate (PurchaseState state, string id)
			{
					if (state == PurchaseState.successed) {
						// int.Parse expects the purchase id to be the numeric item key.
						if (int.Parse (id) == BaseConfigs.PROP_REMOVEADS) {
							Singleton<LoadSaveXML>.GetInstance ().GetItemsPropData (BaseConfigs.PROP_REMOVEADS).isHave = 1;
							Singleton<LoadSaveXML>.GetInstance ().GetItemsPropData (BaseConfigs.PROP_REMOVEADS).number +=1;
							BuyPropChange (_key, _buyBtn, string.Empty);
						}
					}
				};
			PurchaseManager.Instance.OnPurchaseClicked (_key);
		} else {
			// Other items can only be bought below max_number; at the cap no callback is set and
			// no purchase starts.
			if (Singleton<ReadXml>.GetInstance ().m_powerUpsShop [_key].max_number > Singleton<LoadSaveXML>.GetInstance ().GetItemsPropData (_key).number) {
				Singleton<BaseConfigs>.GetInstance().purchaseCallback = delegate (PurchaseState state, string id)
				{
					if (state == PurchaseState.successed) {
						// The reward is granted only when the purchase succeeded and its id
						// matches the clicked key, adding money_number.
						if (int.Parse (id) == _key) {
							Singleton<LoadSaveXML>.GetInstance ().GetItemsPropData (_key).number += Singleton<ReadXml>.GetInstance ().m_powerUpsShop [_key].money_number;
							BuyPropChange (_key, _buyBtn,Singleton<ReadXml>.GetInstance ().m_powerUpsShop [_key].money_number.ToString());
						}
					}
				};
				// purchaseCallback is a single slot, replaced on each click before the purchase
				// call.
				PurchaseManager.Instance.OnPurchaseClicked (_key);
			}
		}
	}

	/// <summary>
	/// Buys a power-up with coins after checking the cap and the coin balance; a short balance
	/// opens the TipPanel for PROP_COINS.
	/// </summary>
	void Btn_coinsBuyClick(int _key,Button _buyBtn){
		Debug.Log ("Coins Buy " + _key);
		MonoSingleton<AudioManage>.GetInstance ().PlaySound ("Prefab/Sound/ClickBtn");
		// Energy is filled to max_number instead of adding coins_number, which matches the "To
		// max" label used when coins_number is -1.
		if (_key == BaseConfigs.PROP_ENERGY) {
			if (Singleton<ReadXml>.GetInstance ().m_powerUpsShop [_key].max_number > Singleton<LoadSaveXML>.GetInstance ().GetItemsPropData (_key).number) {
				if (Singleton<LoadSaveXML>.GetInstance ().GetItemsPropData (BaseConfigs.PROP_COINS).number >= Singleton<ReadXml>.GetInstance ().m_powerUpsShop [_key].coins_price) {
					Singleton<LoadSaveXML>.GetInstance ().GetItemsPropData (BaseConfigs.PROP_COINS).number -= Singleton<ReadXml>.GetInstance ().m_powerUpsShop [_key].coins_price;
					// Example: with max_number 30 and 12 energy, a purchase sets the count to 30
					// and the GetPanel shows "max".
					Singleton<LoadSaveXML>.GetInstance ().GetItemsPropData (_key).number = Singleton<ReadXml>.GetInstance ().m_powerUpsShop [_key].max_number;
					BuyPropChange (_key, _buyBtn,"max");
					// The energy state is re-initialised after the item file is saved in
					// BuyPropChange.
					MonoSingleton<TimeManage>.GetInstance ().InitEnergyState ();
				}else{
					Singleton<BaseConfigs>.GetInstance().mainUI_gameObject.GetComponent<MainUICtrl>().GetPanel("TipPanel").gameObject.SetActive(true);
					Singleton<BaseConfigs>.GetInstance().mainUI_gameObject.GetComponent<MainUICtrl>().GetPanel("TipPanel").GetComponent<TipPanelCtrl>().InitState(BaseConfigs.PROP_COINS);
				}
			}
		}else {
			// Items flagged isOnceBuy cannot be bought with coins; the click only plays the sound.
			if (Singleton<LoadSaveXML>.GetInstance().GetItemsPropData(_key).isOnceBuy == 1) {
			} else {
				if (Singleton<ReadXml>.GetInstance().m_powerUpsShop [_key].max_number > Singleton<LoadSaveXML>.GetInstance().GetItemsPropData(_key).number) {
					if (Singleton<LoadSaveXML>.GetInstance ().GetItemsPropData (BaseConfigs.PROP_COINS).number >= Singleton<ReadXml>.GetInstance ().m_powerUpsShop [_key].coins_price) {
						Singleton<LoadSaveXML>.GetInstance ().GetItemsPropData (BaseConfigs.PROP_COINS).number -= Singleton<ReadXml>.GetInstance ().m_powerUpsShop [_key].coins_price;
						// Coins are deducted and the power-up count increased in memory;
						// BuyPropChange saves both in the items file.
						Singleton<LoadSaveXML>.GetInstance ().GetItemsPropData (_key).number += Singleton<ReadXml>.GetInstance ().m_powerUpsShop [_key].coins_number;
						BuyPropChange (_key, _buyBtn,Singleton<ReadXml>.GetInstance ().m_powerUpsShop [_key].coins_number.ToString());
					}else{
						Singleton<BaseConfigs>.GetInstance().mainUI_gameObject.GetComponent<MainUICtrl>().GetPanel("TipPanel").gameObject.SetActive(true);
						Singleton<BaseConfigs>.GetInstance().mainUI_gameObject.GetComponent<MainUICtrl>().GetPanel("TipPanel").GetComponent<TipPanelCtrl>().InitState(BaseConfigs.PROP_COINS);
					}
				}
			}
		}
	}

	/// <summary>
	/// Shared follow-up for every power-up purchase: saves item counts, refreshes buttons when a
	/// limit was reached, updates the main UI totals and opens the GetPanel.
	/// </summary>
	void BuyPropChange(int _key, Button _buyBtn,string _numStr){
		// Saving first writes every item count changed by the caller, including deducted coins and
		// increased power-ups.
		Singleton<LoadSaveXML>.GetInstance ().ItemsPropDataXml (LoadSaveXML.OperationXMLType.SAVE);
		// A full refresh only runs when the item reached its cap or a limiting counter ran out;
		// otherwise the buttons keep their current state.
		if (Singleton<ReadXml>.GetInstance ().m_powerUpsShop [_key].max_number <= Singleton<LoadSaveXML>.GetInstance ().GetItemsPropData (_key).number) {
			EnableUpdateUpsPropBtn ();
		}
		// These checks run even when the purchase did not use an ad, so an exhausted ad counter
		// also triggers a refresh after a money or coin purchase.
		switch (_key) {
		case BaseConfigs.PROP_SHIELD:
			if (Singleton<LoadSaveXML>.GetInstance().playerConfigsData.adsShieldTimes <= 0) {
				EnableUpdateUpsPropBtn ();
			}
			break;
		case BaseConfigs.PROP_COINS:
			if (Singleton<LoadSaveXML>.GetInstance().playerConfigsData.adsCoinsTimes <= 0) {
				EnableUpdateUpsPropBtn ();
			}
			break;
		case BaseConfigs.PROP_ENERGY:
			if (Singleton<LoadSaveXML>.GetInstance().playerConfigsData.adsEnergyTimes <= 0) {
				EnableUpdateUpsPropBtn ();
			}
			break;
		// Owning the remove-ads item also triggers a refresh.
		case BaseConfigs.PROP_REMOVEADS:
			if (Singleton<LoadSaveXML>.GetInstance ().GetItemsPropData (BaseConfigs.PROP_REMOVEADS).isHave == 1) {
				EnableUpdateUpsPropBtn ();
			}
			break;
		default:
			break;
		}
		// Coin and power displays on the main UI are updated after every purchase, whichever item
		// was bought.
		Singleton<BaseConfigs>.GetInstance().mainUI_gameObject.GetComponent<MainUICtrl>().ChangeMoneyDis();
		Singleton<BaseConfigs>.GetInstance().mainUI_gameObject.GetComponent<MainUICtrl>().ChangePowerDis();
		Singleton<BaseConfigs>.GetInstance().mainUI_gameObject.GetComponent<MainUICtrl>().GetPanel("GetPanel").gameObject.SetActive(true);
		// _numStr is the text passed to the GetPanel: the amount added, "max" for energy, or empty
		// for remove-ads.
		Singleton<BaseConfigs>.GetInstance().mainUI_gameObject.GetComponent<MainUICtrl>().GetPanel("GetPanel").GetComponent<GetPanelCtrl>().InitState("Image/UI/" + Singleton<ReadXml>.GetInstance ().m_powerUpsShop [_key].icon,_numStr,string.Empty);
	}

	/// <summary>
	/// Only odd positions show dividers: index 1 shows DividingLineD alone, index 3 and later odd
	/// ones also show DividingLineS, and even indexes show none.
	/// </summary>
	void ShowDividingLine(int _index,GameObject _gObj){
		if (_index % 2 == 1) {
			_gObj.transform.Find ("DividingLineD").gameObject.SetActive (true);
			if (_index > 2) {
				_gObj.transform.Find ("DividingLineS").gameObject.SetActive (true);
			}
		}
	}
}

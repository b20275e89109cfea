using UnityEngine;
using PriveLio.View;
using PriveLio;
using Holoville.HOTween;

/// <summary>
/// Out-of-moves offer; param is the retry count as an int, and a 10-second countdown runs from the
/// moment it opens.
/// </summary>
public class ContinuePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	[SerializeField]
	Camera cam;
	[SerializeField]
	GameObject curtain;

	public tk2dSprite icon;                            // 버튼 이미지
	public TMPro.TextMeshPro coinCount;                          // UserInfo U_C_Coin
	public TMPro.TextMeshPro buyCoinCount;                       // 10 moves 구매 코인 개수
	public TMPro.TextMeshPro message;                            // "Add 10 moves\nto continue!" message
	public TMPro.TextMeshPro timeText;
	public GameObject progress;

	int tryCount;
	float time;

	/// <summary>
	/// Index 0 is the first offer, index 1 every later retry; itemPrice is overwritten from this on
	/// each open.
	/// </summary>
	int[] buyCoins = new int[] { 30 , 45 };                 // 재시도 없을때 ( tryCount == 0 ) 은 30 코인 , 재시도 시는 45 코인
	int itemPrice = 30;

	void Update()
	{
		time += Time.deltaTime;
		// At 10.4s this goes negative; the >= 0 guard leaves "0" on screen instead of "-1".
		int remainingTime = 10 - (int)time;

		if ( !remainingTime.ToString().Equals(timeText.text) && remainingTime >= 0 )
		{
			timeText.text = remainingTime.ToString();
		}
		
		// _Angle runs 0 to 100 over ten seconds and keeps growing after that, since time is never
		// clamped.
		progress.renderer.material.SetFloat("_Angle", (time / 10f) * 100f);
	}

	public void DoDataExchange ()
	{
	}

	public void OnEnterPopup ( object param )
	{
		// 재도전 팝업(ContinuePopup) 나타나는 사운드 재생
		SingletonMonoBehaviour<SoundManager>.Instance.Play("popup_outofmoves", SingletonMonoBehaviour<Director>.Instance.volumeRate);

		tryCount = (int)param;
		time = 0f;
		timeText.text = "10";
		progress.renderer.material.SetFloat("_Angle", 0f);
		
		int coin = Wallet.GetItemCount("bunnycoin");

		coinCount.text = coin == 0 ? "0" : coin.ToString("#,###");

		// 재시도 여부에 따른 아이템 icon/코인/message 세팅
		if ( tryCount > 0 ) 
		{
			icon.spriteName = "img_10moves-rainbow";		// [icon: 10 moves + rainbow 아이콘]
			buyCoinCount.text = buyCoins[1] + string.Empty;       // 구매 코인 개수 설정 : 45
			message.text = "Add 10 moves and\nrainbow to continue!";               // message 설정
			itemPrice = buyCoins[1];	// 재시도 O -> 구매 코인 구입 금액 45
		}
		else 
		{
			icon.spriteName = "img_10moves";               	// [icon: 10 moves]
			buyCoinCount.text = buyCoins[0] + string.Empty;       // 구매 코인 개수 설정 : 30
			message.text = "Add 10 moves\nto continue!";               // message 설정
			itemPrice = buyCoins[0];	// 재시도 X -> 구매 코인 구입 금액 30
		}

		// Added on enter and removed on leave; the two must stay paired or a closed popup keeps
		// updating coin text.
		Wallet.itemChangedCallback += OnChangedItem;
	}

	public void OnLeavePopup()
	{
		// 팝업 종료 사운드 재생
		SingletonMonoBehaviour<SoundManager>.Instance.Play("popup_out", SingletonMonoBehaviour<Director>.Instance.volumeRate);
		Wallet.itemChangedCallback -= OnChangedItem;
	}

	void OnClickOK()
	{
		// 버튼 클릭에 대한 사운드 재생
		SingletonMonoBehaviour<SoundManager>.Instance.Play("common_button", SingletonMonoBehaviour<Director>.Instance.volumeRate);

		// With too few coins the store opens and this popup stays up; the OnChangedItem callback
		// refreshes the balance after a purchase.
		if ( Wallet.GetItemCount("bunnycoin") >= itemPrice )
		{
			Wallet.Use("bunnycoin", itemPrice);          // 재시도 여부에 따라 미리 저장해놓은 itemPrice 만큼 코인 감소
			
			// Retries pay the higher price and also get one rainbow.
			if ( tryCount > 0 )
				Wallet.Gain("rainbow", 1);             
		}
		else
		{
			OnClickStore();
			return;
		}
		
		Scene.ClosePopup("ContinuePopup", true);
	}

	void OnClickNo()
	{
		// 버튼 클릭에 대한 사운드 재생
		SingletonMonoBehaviour<SoundManager>.Instance.Play("common_button", SingletonMonoBehaviour<Director>.Instance.volumeRate);
		Scene.ClosePopup("ContinuePopup", false);
	}
	
	void OnClickStore()
	{
		// 버튼 클릭에 대한 사운드 재생
		SingletonMonoBehaviour<SoundManager>.Instance.Play("common_button", SingletonMonoBehaviour<Director>.Instance.volumeRate);
		Scene.ShowPopup("StorePopup");       // StorePopup Show
	}

	private void OnChangedItem ( InventoryItem item, int count )
	{
		SetText();
	}

	void SetText()
	{
		int coin = Wallet.GetItemCount("bunnycoin");

		coinCount.text = coin == 0 ? "0" : coin.ToString("#,###");
	}

	void OnEscape()
	{
		Scene.ClosePopup("ContinuePopup", false);
	}
}

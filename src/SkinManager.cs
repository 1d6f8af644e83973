/*
 * Builds the skin selection grid and handles unlocking skins. Start takes the blob list from
 * BlobManager.Instance, creates one button per blob in its category container, then sets Ready.
 * Clicking a button runs RefreshPreviewField, which fills the preview panel and shows one action
 * button (play, coin buy, ad, money or reward) bound to that skin's index. Coin purchases and
 * finished ads go back through BlobManager and end in RepaintButton, which redraws the grid entry
 * and the preview. The button-part fields are shared scratch state, so GetBlobButtonFields must
 * run before SetBlobButtonFields for the same button.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class SkinManager : MonoBehaviour
    {

    private BlobManager blobManager;

        public GameObject blobButtonPrefab;
        /// <summary>
        /// One container per group of 12 skins: skin id i is placed under skinList[i / 12], so this
        /// needs at least blobs.Length / 12 rounded up entries.
        /// </summary>
        public Transform[] skinList;


    [Header("Selected Dragon Values")] 


    public Image selectedDragon;
    public Text dragonName;
    public Text buyButtonCost;
    public Text buyWithMoneyButtonCost;
    public Text rewardButtonText;
    
    public Image[] CoinBar;
    public Image[] FuelBar;

    public GameObject playButton;
    public GameObject buyButton;
    public GameObject adsButton;
    public GameObject moneyButton;
    public GameObject rewardButton;
    
    public Image backLight1;
    public Image backLight2;
    public Button StoreButton;
    public Transform border;
    private Color backLightColor;
    
    [Header("Blob Buttons Values")]

    private GameObject blobButton;
    
    /// <summary>
    /// Parts of the button currently being filled; GetBlobButtonFields reassigns them each time, so
    /// they point at whichever button was looked up last.
    /// </summary>
    private Image buttonBlobImage;
    private Text buttonBlobCost;
    private Text buttonBlobMoneyCost;
    private bool isAvilable;
    
    private Transform ads;
    private Text adsText;
    
    /// <summary>
    /// Indexed by skin id; the same index is used for blobButtons, for the button click handlers
    /// and for every BlobManager call.
    /// </summary>
    private GameObject[] blobs;
    private List<GameObject> blobButtons;
    
    /// <summary>
    /// Becomes true only after every button has been created in Start.
    /// </summary>
    public bool Ready;
    
    
    private void Start()
    {
        blobManager = BlobManager.Instance;
        blobs = blobManager.Blobs;    //all blobs are in there. avilable or not.
        
        blobButtons = new List<GameObject>();
        
        InstantiateBlobButtons();
    }

    private void InstantiateBlobButtons()
    {
        for(int i=0;i<blobs.Length;i++)
        {
            CreateButton(blobs[i].GetComponent<BlobValues>(), i);
        }

        Ready = true;
    }

    private void CreateButton(BlobValues bValues, int id)
    {
        // Integer division picks the container: ids 0 to 11 give 0, id 13 gives 1, id 35 gives 2.
        int categoryNumber = id/12;
        blobButton = Instantiate(blobButtonPrefab, skinList[categoryNumber]);
        GetBlobButtonFields(blobButton.transform);
        SetBlobButtonFields(bValues);
        blobButton.GetComponent<Button>().onClick.RemoveAllListeners();
        // id is a parameter of this call, so each lambda keeps its own skin index.
        blobButton.GetComponent<Button>().onClick.AddListener(() => RefreshPreviewField(id));
        // Buttons are added in the same order as blobs, which keeps blobButtons[id] paired with
        // blobs[id].
        blobButtons.Add(blobButton);
    }

    private void GetBlobButtonFields(Transform button)
    {
        // Expects the prefab to have children named sprite, cost, moneyCost and ads, with the ad
        // count text as the first child of ads; if a name is missing, Find returns null and the
        // GetComponent call throws.
        buttonBlobImage = button.Find("sprite").GetComponent<Image>();
        buttonBlobCost = button.Find("cost").GetComponent<Text>();
        buttonBlobMoneyCost = button.Find("moneyCost").GetComponent<Text>();
        
        ads = button.Find("ads");
        adsText = ads.GetChild(0).GetComponent<Text>();
    }

    private void SetBlobButtonFields(BlobValues bValues)
    {
        buttonBlobImage.sprite = bValues.GetComponent<SpriteRenderer>().sprite;

        if (bValues.isAvilable)
        {
            //if it is avilable, make sure no other stuff is shown. 
            buttonBlobImage.color = Color.white;
            ads.gameObject.SetActive(false);
            buttonBlobCost.gameObject.SetActive(false);
            buttonBlobMoneyCost.gameObject.SetActive(false);
        }

        else
        {
            //if it is not avilable, make sure we paint it and write the costs for both coin and money.
            buttonBlobImage.color = new Color(.2f,.2f,.2f);
            
            switch (bValues.openType)
            {
                case BlobValues.OpenType.Ads:
                    ads.gameObject.SetActive(true);
                    adsText.text = bValues.adsCount.ToString();
                    break;
                case BlobValues.OpenType.Coin:
                    buttonBlobCost.gameObject.SetActive(true);
                    // Costs below 999999 are formatted with a literal space before the last three
                    // digits, e.g. 1500 shows as "1 500".
                    if (bValues.cost < 999999)
                    {
                        buttonBlobCost.text = $"{bValues.cost:#### 000}";
                    }
                    else
                    {
                        // Larger costs are shown as a day number: a cost of 1000007 shows "day 7".
                        buttonBlobCost.text = $"day {bValues.cost - 1000000}";
                    }
                    break;
                case BlobValues.OpenType.Money:
                    buttonBlobMoneyCost.gameObject.SetActive(true);
                    buttonBlobMoneyCost.text = bValues.moneyCost + "$";
                    break;
            }

        } 
    }

    private void RefreshPreviewField(int id)
    {
        border.SetParent(blobButtons[id].transform);
        border.GetComponent<RectTransform>().localPosition = Vector3.zero;
        BlobValues bValues = blobs[id].GetComponent<BlobValues>();
        //change dragon sprite
        selectedDragon.sprite = blobs[id].GetComponent<SpriteRenderer>().sprite;
        //change dragon name
        dragonName.text = bValues.blobName;
        //change coin bar
        for (int i = 0; i < CoinBar.Length; i++)
        {
            // The first CoinMultiplier segments are lit and the rest greyed, e.g. a multiplier of
            // 3 on five segments lights 3.
            if(i<bValues.CoinMultiplier)
                CoinBar[i].color = Color.white;
            else
                CoinBar[i].color = new Color(0.5f, 0.5f, 0.5f, 1);    
        }
        
        //change fuel bar
        for (int i = 0; i < FuelBar.Length; i++)
        {
            // The lit fuel segment count depends only on mass: below 3 gives 0, 3.2 up to 4.7
            // gives 2, 5.5 gives 4, and 6 or more gives 5.
            int multiplier = 0;
            if(bValues.mass >= 3 && bValues.mass < 3.2f)
                multiplier = 1;
            else if(bValues.mass >= 3.2f && bValues.mass < 4.4f)
                multiplier = 2;
            else if(bValues.mass >= 4.4f && bValues.mass < 4.7f)
                multiplier = 2;
            else if(bValues.mass >= 4.7f && bValues.mass < 5f)
                multiplier = 3;
            else if(bValues.mass >= 5f && bValues.mass < 6f)
                multiplier = 4;
            else if(bValues.mass >= 6f)
                multiplier = 5;

            if (i < multiplier)
                FuelBar[i].color = Color.white;
            else
                FuelBar[i].color = new Color(0.5f, 0.5f, 0.5f, 1);
        }

        if (bValues.isAvilable)
        {
            //if skin is avilable, set the play button active(hide others). 
            //When clicked; call blobManager 
            ActivateButton(playButton);
            // Selecting an already available skin makes it the active blob at once, without a
            // further click.
            blobManager.ActivateBlob(id);
        }

        else
        {
            //if skin is not avilable,
            switch (bValues.openType)
            {
                case BlobValues.OpenType.Ads:
                    //if skin is not avilable and it has not enough ads; set the sawAdsButton active and hide others
                    ActivateButton(adsButton);
                    // The action buttons are shared by every skin, so old handlers are removed
                    // before binding this id; without this, one click would act on every skin
                    // previewed before.
                    adsButton.GetComponent<Button>().onClick.RemoveAllListeners();
                    adsButton.GetComponent<Button>().onClick.AddListener(() => ClickAdsButton(id));
                    break;
                case BlobValues.OpenType.Coin:
                    // The same 999999 threshold as the grid label decides between a coin purchase
                    // and a day reward.
                    if (bValues.cost < 999999)
                    {
                        //If skin is not avilable and it happens to be a skin that is buyen with coins; set the buyButton for it.
                        buyButtonCost.text = bValues.cost.ToString();
                        ActivateButton(buyButton);
                        buyButton.GetComponent<Button>().onClick.RemoveAllListeners();
                        buyButton.GetComponent<Button>().onClick.AddListener(() => ClickBuyButton(id));
                    }
                    else
                    {
                        rewardButtonText.text = $"day {bValues.cost - 1000000}";
                        ActivateButton(rewardButton);
                    }

                    break;
                case BlobValues.OpenType.Money:
                    //If skin is not avilable and it happens to be a skin that is buyen with money; set the buyButton for it.
                    ActivateButton(moneyButton);
                    buyWithMoneyButtonCost.text = bValues.moneyCost + "$";
                    moneyButton.GetComponent<Button>().onClick.RemoveAllListeners();
                    moneyButton.GetComponent<Button>().onClick.AddListener(() => ClickBuyWithMoneyButton(id));
                    break;
            }
        }
    }

    /// <summary>
    /// Hides all five action buttons, shows the chosen one and copies its Image colour to both
    /// backlights, so every button passed here needs an Image component.
    /// </summary>
    private void ActivateButton(GameObject button)
    {
        playButton.SetActive(false);
        buyButton.SetActive(false);
        adsButton.SetActive(false);
        moneyButton.SetActive(false);
        rewardButton.SetActive(false);
        button.SetActive(true);
        backLightColor = button.GetComponent<Image>().color;
        backLight1.color = backLightColor;
        backLight2.color = backLightColor;
    }

    private void ClickPlayButton(int id)
    {
        blobManager.ActivateBlob(id);
    }
    
    private void ClickAdsButton(int id)
    {
        // Passes onAdFinishedWatching and the skin id to the AdManager on this GameObject; the
        // bool result only decides which message is logged.
        if (GetComponent<AdManager>().ShowSkinEventedAd(onAdFinishedWatching, id))
        {
            Debug.Log("Asking admanager for a skin ad");
        }
        else
        {
            Debug.Log("Can't ask admanager for a skin ad");
        }
    }

    private void ClickBuyWithMoneyButton(int id)
    {
        // Maps the skin ids sold for real money to their store purchases; any other id does
        // nothing.
        if (id == 33)
        {
            GetComponent<StoreManager>().BuyRoboDragon();
        }
        else if (id == 16)
        {
            GetComponent<StoreManager>().BuyWatermeloDragon();
        }
        else if (id == 35)
        {
            GetComponent<StoreManager>().BuyCrystalDragon();
        }
    }
    
    private void ClickBuyButton(int id)
    {
        // SpendMoney receives the coin cost and reports whether the spend went through.
        if (GameManager.Instance.SpendMoney(blobs[id].GetComponent<BlobValues>().cost))
        {
            blobManager.MakeAvilable(id,true);
            // RepaintButton also reruns RefreshPreviewField, so the now available skin shows the
            // play button and is activated straight away.
            RepaintButton(id);
            // Analytics and AppsFlyer events are sent unless the device identifier equals one of
            // the three listed strings.
            if(!(SystemInfo.deviceUniqueIdentifier.Equals("DEVELOPER_DEVICE_ID_1")|| SystemInfo.deviceUniqueIdentifier.Equals("DEVELOPER_DEVICE_ID_2") || SystemInfo.deviceUniqueIdentifier.Equals("DEVELOPER_DEVICE_ID_3")))
            {
                string name = blobs[id].GetComponent<BlobValues>().blobName;

                AppsFlyer.trackRichEvent("Buy dragon : " + name, new Dictionary<string, string>());

                UnityEngine.Analytics.Analytics.CustomEvent("Buy dragon", new Dictionary<string, object>{{"Name", name}});
            
            }
        }

        else
        {
            // When the spend fails, the store screen is opened by clicking its button in code.
            StoreButton.onClick.Invoke();
            int cost = blobManager.Blobs[id].GetComponent<BlobValues>().cost;
            if (!GetComponent<MainInterfaceManager>().tutorialManager.WatchAdsTutorialWatched)
            {
                
                // The watch-ads tutorial is shown once, and only when the shortfall is 1000 coins
                // or less: cost 5000 with 4200 coins passes, with 3500 coins it does not.
                if (GameManager.Instance.Coins + 1000>= cost)
                {
                    GameManager.Instance.DailyAdWatched = false;
                    GetComponent<MainInterfaceManager>().InstantiateWatchAdsTutorial();
                    GetComponent<MainInterfaceManager>().tutorialManager.WatchAdsTutorialWatched = true;
                }
            }
        }
        
    }

    /// <summary>
    /// Fetches the parts again because the scratch fields may point at another button, then redraws
    /// the grid entry and the preview.
    /// </summary>
    public void RepaintButton(int id)
    {
        GetBlobButtonFields(blobButtons[id].transform);
        SetBlobButtonFields(blobs[id].GetComponent<BlobValues>());
        RefreshPreviewField(id);
        
    }

    private void onAdFinishedWatching(int id)
    {
        // The skin unlocks once the value BlobManager.ShowAds returns for this id reaches zero or
        // below; otherwise only the count shown is redrawn.
        if (blobManager.ShowAds(id) <= 0)
        {
            blobManager.MakeAvilable(id, true);
        }
        RepaintButton(id);
        // The callback is detached after each ad, so it handles a single ad per ClickAdsButton
        // request.
        GetComponent<AdManager>().DetachSkinEvent(onAdFinishedWatching);
    }
    
    

    
}

/*
 * Displays one bestiary animal. SpawnAnimal looks up the animal's product by id, then builds the
 * 3D model, title, terrain backdrop, lock and price state and rarity ribbon. If the model's files
 * are missing, they are downloaded first. A product that is neither owned nor purchasable with
 * real money shows a treasure chest instead of a model. While any asset download runs, Update
 * copies the global progress into the download bar every frame. The id last requested is kept in
 * _current, so repeat requests and late download callbacks for other animals are ignored.
 */
using Parse;
using Purchasing;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UserInterface;
using UserInterface.System;
using I2.Loc;

public class BestiaryAnimalDisplay : MonoBehaviour
{
    private const int _UI_LAYER = 5; //5 is for the new ui layer
    [SerializeField]
    private Transform _spawnParent;
    [SerializeField]
    private GameObject _purchaseButton;
    [SerializeField]
    private Text _purchasePrice;
    [SerializeField]
    private GameObject _lockIcon;
    [SerializeField]
    private Image _terrainImage;
    [SerializeField]
    private Sprite[] _terrainSprites;
    [SerializeField]
    private Text _rarityText;
    [SerializeField]
    private Image _rarityRibbon;
    [SerializeField]
    private Outshadow _rarityOutshadow;
    [SerializeField]
    private Sprite[] _raritySprites;
    [SerializeField]
    private string[] _rarityTags;
    [SerializeField]
    private Color[] _rarityOutlineColors;
    [SerializeField]
    private Color[] _rarityShadowColors;
    [SerializeField]
    private GameObject _downloadDisplay;
    [SerializeField]
    private RectTransform _overallDownloadBar;
    [SerializeField]
    private Text _downloadText;
    [SerializeField]
    private Text _animalTitle;
    [SerializeField]
    private GameObject _progressMore;
    [SerializeField]
    private BestiaryMedalContainer _medalContainer;
    [SerializeField]
    private GameObject _lockedChestDisplay;
    [SerializeField]
    private Animator _lockedChestAnimator;
    [SerializeField]
    private Animator _greyOut;
    [SerializeField]
    private ParticleSystem[] _rarityBursts;
    [SerializeField]
    private Text _unlockAnimalNameText;
    [SerializeField]
    private GameObject _noInternet;
    [SerializeField]
    private GameObject _lockExplodeObject;
    [SerializeField]
    private Animator _lockExplodeAnimator;
    [SerializeField]
    private Animator _uiShakeAnimator;

    /// <summary>
    /// Model of the current animal and its animator. Both are null when no model is shown, as in
    /// the chest, downloading or offline cases, so TapAnimal checks _animator first.
    /// </summary>
    private GameObject _spawnedAnimal;
    private BestiaryAnimalAnimator _animator;
    private AnimalProduct _currentProduct;
    private BestiaryMedal _fromMedal;
    private float _initialRotation;
    /// <summary>
    /// Index reported by the latest download callback; SpawnDownloadCallback compares it with
    /// _current.
    /// </summary>
    private int _animalIndex;
    /// <summary>
    /// Ids whose download has been started, so a second download of the same id is not started. A
    /// successful callback clears the whole list.
    /// </summary>
    private List<int> _downloading;
    [SerializeField] private float _chestRotationOffset = 4;
    [SerializeField] private float _animalDisplayHeight = -80.8f;
    [SerializeField] private float _chestDisplayHeight = -60; 

    /// <summary>
    /// Starts at -1, so the first SpawnAnimal call always builds.
    /// </summary>
    private int _current = -1;

    /// <summary>
    /// The starting yaw is stored so CreateModel can reset it for every new model. The chest is
    /// created once here and kept under _spawnParent; DisplayProgressMore only shows or hides it.
    /// </summary>
    private void Start()
    {
        _initialRotation = _spawnParent.localEulerAngles.y;

        _lockedChestDisplay = Instantiate(ParseModule.AssetLibrary.Load<GameObject>("TreasureChestPrefab"));
        _lockedChestDisplay.transform.SetParent(_spawnParent, false);
        _lockedChestDisplay.transform.localScale = new Vector3(0.08f, 0.08f, 0.08f);
        _lockedChestAnimator = _lockedChestDisplay.GetComponent<Animator>();
    }

    /// <summary>
    /// The bar and text follow the shared downloader, whichever animal started the download.
    /// </summary>
    private void Update()
    {
        if (ParseModule.AssetDownloader.isDownloading)
        {
            SetOverallDownloadBarFill(ParseModule.AssetDownloader.overallProgress);
            _downloadText.text = ParseModule.AssetDownloader.description;
        }
    }

    /// <summary>
    /// Re-selecting the animal already shown returns early, so its model and any running download
    /// display stay as they are. FindProduct must run first because every later step reads
    /// _currentProduct.
    /// </summary>
    public void SpawnAnimal(int animalIndex, BestiaryMedal fromMedal)
    {
        if (animalIndex == _current)
            return;

        _fromMedal = fromMedal;
        _current = animalIndex;

        FindProduct(animalIndex);

        // Hidden here because CreateModel turns it back on only when this animal's files are still
        // missing.
        _downloadDisplay.SetActive(false);

        CreateModel(animalIndex);
        SetName();
        SetTerrainSprite();
        SetLockStatus();
        SetRarity();
        UpdatedSelectedArray();
        _medalContainer.CheckSelected(_currentProduct.UniqueId);
    }

    private List<int> Downloading
    {
        get
        {
            return _downloading ?? (_downloading = new List<int>());
        }
        set
        {
            _downloading = value;
        }
    }

    /// <summary>
    /// The previous model is destroyed first, so at most one animal model sits under _spawnParent.
    /// No model is built for an unowned product that cannot be bought with real money; the chest is
    /// shown instead.
    /// </summary>
    private void CreateModel(int animalIndex)
    {
        if (_spawnedAnimal != null)
        {
            Destroy(_spawnedAnimal);
            _spawnedAnimal = null;
            _animator = null;
        }

        if (!_currentProduct.IsConsumed() && !_currentProduct.IsPurchasable(Currency.Fiat))
            return;

        if (!_currentProduct.FilesDownloaded())
        {
            if (!Reachability.IsServerReachable)
            {
                _downloadDisplay.SetActive(false);
                _noInternet.SetActive(true);
                return;
            }
            _noInternet.SetActive(false);
            _downloadDisplay.SetActive(true);

            // The callbacks capture animalIndex, so SpawnDownloadCallback knows which animal
            // finished even after the user has moved on.
            if (!Downloading.Contains(animalIndex) && Reachability.IsServerReachable)
            {
                _animalIndex = animalIndex;
                Downloading.Add(animalIndex);
                _currentProduct.DownloadAnimal(
                    (obj) =>
                    {
                        _animalIndex = animalIndex;
                        SpawnDownloadCallback();
                    },
                    () =>
                    {
                        _animalIndex = animalIndex;
                    });
            }
        }
        else
        {
            _noInternet.SetActive(false);
            // The prefab is loaded by name from the index, for example index 12 gives "Animal_12".
            // The builder is only temporary and is destroyed once it has produced the model.
            GameObject builder = Instantiate(ParseModule.AssetLibrary.Load<GameObject>("Animal_" + animalIndex));
            _spawnedAnimal = builder.GetComponent<AnimalBuilder>().SpawnBestiaryAnimal();
            _spawnParent.localEulerAngles = new Vector3(_spawnParent.localEulerAngles.x, _initialRotation, _spawnParent.localEulerAngles.z);
            _spawnedAnimal.transform.SetParent(_spawnParent, false);
            // Every descendant is moved, not just the root, because children keep their own layer.
            ChangeLayer(_spawnedAnimal.transform, _UI_LAYER);
            _animator = _spawnedAnimal.AddComponent<BestiaryAnimalAnimator>();
            Destroy(builder);
        }
    }

    /// <summary>
    /// A finished download for an animal no longer shown is dropped. Selecting it again goes
    /// through CreateModel, which checks the files anew.
    /// </summary>
    private void SpawnDownloadCallback()
    {
        if (_animalIndex != _current)
            return;

        _downloadDisplay.SetActive(false);
        Downloading = new List<int>();
        CreateModel(_animalIndex);
    }

    /// <summary>
    /// The fill is drawn by moving the bar's right anchor. For example, a progress of 0.35 puts
    /// anchorMax at (0.35, 1), and values outside 0 to 1 are clamped first.
    /// </summary>
    private void SetOverallDownloadBarFill(float newValue)
    {
        if (_overallDownloadBar == null)
            return;

        newValue = Mathf.Clamp01(newValue);
        _overallDownloadBar.anchorMax = new Vector2(newValue, 1);
    }

    /// <summary>
    /// Linear search by UniqueId in which the first match wins; _currentProduct becomes null when
    /// no product matches.
    /// </summary>
    private void FindProduct(int animalIndex)
    {
        List<AnimalProduct> list = ProductList.AnimalProducts;

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].UniqueId != animalIndex)
                continue;

            _currentProduct = list[i];
            return;
        }
        _currentProduct = null;
    }

    private void SetName()
    {
        if (_currentProduct == null || _animalTitle == null)
            return;

        // In the chest case the name is blanked, so the animal is not revealed.
        if (!_currentProduct.IsConsumed() && !_currentProduct.IsPurchasable(Currency.Fiat))
        {
            _animalTitle.text = string.Empty;
            return;
        }

        _animalTitle.text = _currentProduct.Animal();
    }

    private void SetTerrainSprite()
    {
        // Path indexes the terrain sprites. With three sprites, a Path of 2 shows the third sprite
        // and a Path of 3 hides the image.
        if (_currentProduct == null || _currentProduct.Path < 0 || _currentProduct.Path >= _terrainSprites.Length)
        {
            _terrainImage.enabled = false;
            return;
        }

        _terrainImage.enabled = true;
        _terrainImage.sprite = _terrainSprites[_currentProduct.Path];
    }

    /// <summary>
    /// An owned product shows no lock, button or price and uses the model view. A locked product
    /// that can be bought with real money shows the lock, button and price. A null product only
    /// hides the lock and button.
    /// </summary>
    private void SetLockStatus()
    {
        if (_currentProduct == null)
        {
            _lockIcon.SetActive(false);
            _purchaseButton.SetActive(false);
            return;
        }

        bool isLocked = !_currentProduct.IsConsumed();
        _lockIcon.SetActive(isLocked);
        // An unowned animal that cannot be bought with real money hides the lock and price and
        // shows the chest with its progress prompt.
        bool notPurchasable = !_currentProduct.IsPurchasable(Currency.Fiat);

        if (isLocked)
        {
            _purchaseButton.SetActive(!notPurchasable);
            DisplayProgressMore(notPurchasable);
            if (notPurchasable)
                _lockIcon.SetActive(false);
            _purchasePrice.text = notPurchasable ? string.Empty : _currentProduct.GetPrice();
        }
        else
        {
            _purchaseButton.SetActive(false);
            DisplayProgressMore(false);
            _purchasePrice.text = string.Empty;
        }
    }

    /// <summary>
    /// Switches between the chest view and the model view. Showing the chest tilts the parent by
    /// _chestRotationOffset and moves it to _chestDisplayHeight, by default 4 degrees and -60.
    /// Hiding it gives 0 degrees and _animalDisplayHeight, by default -80.8. Yaw is left unchanged.
    /// </summary>
    private void DisplayProgressMore(bool show)
    {
        _progressMore.SetActive(show);
        _lockedChestDisplay.SetActive(show);
        _terrainImage.gameObject.SetActive(!show);
        _spawnParent.localEulerAngles = new Vector3(show ? _chestRotationOffset : 0, _spawnParent.localEulerAngles.y, _spawnParent.localEulerAngles.z);
        _spawnParent.localPosition = new Vector3(_spawnParent.localPosition.x, show ? _chestDisplayHeight : _animalDisplayHeight, _spawnParent.localPosition.z);
        _rarityRibbon.gameObject.SetActive(!show);
    }

    /// <summary>
    /// Rarity is clamped into the arrays' range, so a rarity of 7 with four entries uses the last
    /// one. The sprite, outline and shadow arrays are read in parallel with one index.
    /// </summary>
    private void SetRarity()
    {
        if (_currentProduct == null || _rarityText == null || _rarityRibbon == null)
            return;

        int rarity = _currentProduct.Rarity;
        _rarityText.text = ScriptLocalization.Get(_rarityTags[Mathf.Clamp(rarity, 0, _raritySprites.Length - 1)]);
        int i = Mathf.Clamp(rarity, 0, _rarityTags.Length - 1);
        _rarityRibbon.sprite = _raritySprites[i];
        _rarityOutshadow.effectColor = _rarityOutlineColors[i];
        _rarityOutshadow.shadowEffectColor = _rarityShadowColors[i];
    }

    /// <summary>
    /// Only owned animals are recorded, and only while the active state is a BestiaryState.
    /// SelectedAnimals holds one id per Path, so this replaces any earlier choice for that terrain.
    /// </summary>
    private void UpdatedSelectedArray()
    {
        if (_currentProduct == null)
            return;
        if (!_currentProduct.IsConsumed())
            return;

        var state = StateMachine.State as BestiaryState;
        if (state == null)
            return;

        state.SelectedAnimals[_currentProduct.Path] = _currentProduct.UniqueId;
    }

    /// <summary>
    /// Walks the hierarchy depth-first with an explicit stack instead of recursion, setting each
    /// transform's layer once.
    /// </summary>
    private void ChangeLayer(Transform parent, int layerIndex)
    {
        Stack<Transform> transforms = new Stack<Transform>();
        transforms.Push(parent);

        while (transforms.Count != 0)
        {
            Transform pop = transforms.Pop();
            pop.gameObject.layer = layerIndex;

            foreach (Transform child in pop)
            {
                transforms.Push(child);
            }
        }
    }

    /// <summary>
    /// The chest bounce and the model's special animation are independent, and either or both may
    /// run.
    /// </summary>
    public void TapAnimal()
    {
        if (_lockedChestDisplay.activeSelf && _lockedChestAnimator != null)
        {
            _lockedChestAnimator.SetTrigger("Bounce");
        }

        if (_animator == null)
            return;

        _animator.PlaySpecial();
    }

    /// <summary>
    /// Returns -1 when no product is loaded, which matches the initial value of _current.
    /// </summary>
    public int GetCurrentId()
    {
        if (_currentProduct == null)
        {
            return -1;
        }

        return _currentProduct.UniqueId;
    }

    public void TapPurchase()
    {
        // The offline check comes first, so the store-offline message appears even when no product
        // is loaded. Purchases are refused while a download is shown.
        if (!Reachability.IsServerReachable)
        {
            Reachability.ShowStoreOffline();
            return;
        }

        if (_currentProduct == null)
            return;
        if (_downloadDisplay.activeSelf)
            return;

        Store.Purchase(_currentProduct, PurchaseCallback);
    }
    
    /// <summary>
    /// Only a successful purchase refreshes anything. The model is not rebuilt, because a
    /// real-money product already had its model built by CreateModel.
    /// </summary>
    private void PurchaseCallback(PurchaseResult purchaseResult, Receipt receipt)
    {
        if (purchaseResult != PurchaseResult.Succeeded)
            return;

        SetLockStatus();

        if (_fromMedal != null)
            _fromMedal.PlayAnimation();

        UpdatedSelectedArray();
        _medalContainer.CheckSelected(_currentProduct.UniqueId);
    }

    public void PlayUnlockAnimation()
    {
        if (_currentProduct == null)
            return;

        StartCoroutine(PlayUnlockAnimationsCoroutine());
    }

    /// <summary>
    /// Timeline: the grey-out and lock icon appear, the lock explodes 0.4 s later, then after 0.8 s
    /// more the rarity burst, shake and tap play. The grey-out is removed 3 s after that, about 4.2
    /// s in total.
    /// </summary>
    private IEnumerator PlayUnlockAnimationsCoroutine()
    {
        _unlockAnimalNameText.text = _currentProduct.Animal();

        _greyOut.SetBool("Show", true);
        _lockIcon.SetActive(true);

        yield return new WaitForSeconds(0.4f);
        _lockIcon.SetActive(false);
        _lockExplodeObject.SetActive(true);
        _lockExplodeAnimator.SetTrigger("Explode");

        yield return new WaitForSeconds(0.8f);
        _lockExplodeObject.SetActive(false);

        // The burst is clamped to the array like the ribbon, and a null entry simply plays no
        // burst.
        int rarity = Mathf.Clamp(_currentProduct.Rarity, 0, _rarityBursts.Length - 1);
        if (_rarityBursts[rarity] != null)
            _rarityBursts[rarity].Play(true);
        _uiShakeAnimator.SetTrigger("Shake");

        TapAnimal();

        yield return new WaitForSeconds(3);
        _greyOut.SetBool("Show", false);
    }
}

/*
 * Album screen with 50 slots of saved character snapshots. Start reads each slot's PNG from the
 * persistent data path into a sprite, clears database records whose files are gone, selects the
 * first empty slot and wires the list view callbacks. Choosing a slot through the "Album_number"
 * message refreshes the buttons and shows either the saved album character and background or the
 * current one from preferences. The popup's "album_popup" result ("Load", "Delete", "Save") copies
 * album data into preferences, deletes a slot, or renders the character off-screen, captures it
 * and writes a PNG plus a database record. isSave locks slot changes and saves while a capture is
 * running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Day7SDK;
using System.IO;
using System;
using com.ootii.Messages;

public class SaveScene : BCScene
{
    public CUIListView mListView;
    Texture2D Texture;

    public screenShot mScreenshot;
    public GameObject mPopup;
    public GameObject obScreen;

    public GameObject btnSave;
    public GameObject btnLoad;
    public GameObject btnDelete;

    public GameObject obCharacter;
    public GameObject obScreenChar;
    public UI2DSprite spBG;

    public UI2DSprite spBG_Back;
    public Animation mChangeAni;

    //카드리스트
    List<Sprite> AlbumList = new List<Sprite>();

    //캐릭터 맵핑
    public Dictionary<string, GameObject> mCharacterObj = new Dictionary<string, GameObject>();
    public CharacterManager mCharacterManager;
    PreCharacter mPreCharacter;

    GetXmlData.CharacterData mCharacterData;
    CharData mCharData;


    //저장용 데이터 저장
    string mSaveCharKey = string.Empty;
    string mBG = string.Empty;

    /// <summary>
    /// Selected slot index; -1 only while Start searches for the first empty slot.
    /// </summary>
    int mIndex = -1;
    /// <summary>
    /// Number of slots, and the number of file names probed in Start.
    /// </summary>
    int mAlbumSize = 50;

    /// <summary>
    /// False while a screenshot capture is in progress.
    /// </summary>
    bool isSave = true;

    /// <summary>
    /// When false, OnCharacterSetting returns early for an empty slot, so moving between empty
    /// slots keeps the character already shown instead of rebuilding it.
    /// </summary>
    bool isClick = true;

    //============================================================= 기본 =============================================================
    void OnEnable()
    {
        MessageDispatcher.AddListener("Album_number", OnCardChoice, true);
        MessageDispatcher.AddListener("album_popup", MessageCheck, true);
    }

    void OnDisable()
    {
        MessageDispatcher.RemoveListener("Album_number", OnCardChoice);
        MessageDispatcher.RemoveListener("album_popup", MessageCheck); 
    }

    // Use this for initialization
    void Start()
    {
        //카드이미지 준비
        //기본 숫자는 20개 -> 넉넉하게 50으로 해놓음.
        for (int i = 0; i < mAlbumSize; i++)
        {
            Sprite mCardSprite = null;
            string mFileName = FileName(i);

            if (File.Exists(mFileName))
            {
                // The initial size is replaced by the PNG's own size when LoadImage succeeds.
                Texture2D LoadTexture = new Texture2D(215, 320);
                byte[] bytes = File.ReadAllBytes(mFileName);
                bool isLoaded = LoadTexture.LoadImage(bytes);
                if (isLoaded)
                {
                    Rect spriteRect = new Rect(0, 0, LoadTexture.width, LoadTexture.height);
                    mCardSprite = Sprite.Create(LoadTexture, spriteRect, new Vector2(0.5f, 0.5f));
                }
            }
            else
            {
                // A missing file removes any album record for that path, keeping the database in
                // step with the files.
                GameDBDataManager.Instance.AlbumDeleteData(mFileName);  
            }

            //빈 값이 있으면 자동으로 슬롯
            if (mCardSprite == null && mIndex == -1)
            {
                mIndex = i;
            }

            AlbumList.Add(mCardSprite);
        }

        // All slots full: fall back to slot 0.
        if (mIndex == -1)
        {
            mIndex = 0;
        }


        // Callbacks are assigned before Init so they are in place when the list is built.
        mListView.OnUpdateItem = OnUpdateItem;
        mListView.OnGetItemCount = OnGetItemCount;
        mListView.Init();
        AlbumSetting();
        OnCharacterSetting();
    }

    //============================================================= 리스트 관련 =============================================================
    public void OnUpdateItem(int index, GameObject go)
    {
        PreSaveCard mPreSaveCard = go.GetComponent<PreSaveCard>();

        Sprite mCardSprite = AlbumList[index];
        mPreSaveCard.AlbumSetting(index, mCardSprite);

        // Only the selected slot is marked as chosen.
        if(mIndex == index)
        {
            mPreSaveCard.OnChoiceCheck(true);
        }
        else
        {
            mPreSaveCard.OnChoiceCheck(false);
        }
    }

    //리스트 개수 넘겨주기
    public int OnGetItemCount()
    {
        return AlbumList.Count;
    }

    //카드선택
    public void OnCardChoice(IMessage rMessage)
    {
        // The message carries the slot index as an int.
        int mNewIndex = (int)rMessage.Data;

        // Reselecting the same slot is ignored, and so is any choice during a capture, so mIndex
        // cannot change before AlbumSave writes AlbumList[mIndex].
        if (mIndex == mNewIndex || isSave == false)
        {
            return;
        }

        mIndex = mNewIndex;
        // Redraws the rows to move the selection mark.
        mListView.Refresh(false);
        AlbumSetting();

        OnCharacterSetting();
    }

    public void AlbumSetting()
    {
        OnBtnCheck();
        mListView.SetFocus(mIndex);
    }


    //============================================================= 버튼 관련 =============================================================
    public void OnClick(GameObject _button)
    {
        if (_button.name.Equals("btn_back"))
        {
            // Sets the "CharChoice" flag in AdMobManager's shared map before returning to
            // GameScene.
            AdMobManager.Instance.SetData("CharChoice", true);
            BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_POP, "GameScene");
            SoundManager.Instance.SoundPlay(SoundManager.SOUND_TYPE.effect, "Se_Button");
        }
        else if (_button.name.Equals("btn_Load"))
        {
            // The popup is set to a mode and pushed as a waiting layer; its answer comes back
            // through the "album_popup" message handled by MessageCheck.
            mPopup.GetComponent<PopAlbum>().popupSetting("Load");
            AddWaitLayer(mPopup.GetComponent<BCLayer>());
        }
        else if (_button.name.Equals("btn_Delete"))
        {
            mPopup.GetComponent<PopAlbum>().popupSetting("Delete");
            AddWaitLayer(mPopup.GetComponent<BCLayer>());
        }
        else if (_button.name.Equals("btn_Save"))
        {
            mPopup.GetComponent<PopAlbum>().popupSetting("Save");
            AddWaitLayer(mPopup.GetComponent<BCLayer>()); 
        }
    }

    public void OnBtnCheck()
    {
        // The button set depends only on whether the selected slot's file exists: Load and Delete
        // for a filled slot, Save for an empty one.
        string fileName = FileName(mIndex);
        if (File.Exists(fileName))
        {
            btnSave.SetActive(false);
            btnLoad.SetActive(true);
            btnDelete.SetActive(true);
        }
        else
        {
            btnSave.SetActive(true);
            btnLoad.SetActive(false);
            btnDelete.SetActive(false);
        }
    }

    //============================================================= 앨범 관련 =============================================================
    //파일이름
    public string FileName(int index)
    {
        // Strings.ALBUM_SAVE_PATH is formatted with the persistent data path and the slot index;
        // the same path is the key for the album database record.
        string fileName = string.Format(Strings.ALBUM_SAVE_PATH, Application.persistentDataPath, index);
        return fileName;
    }

    /// <summary>
    /// 캐릭터 설정
    /// </summary>
    public void OnCharacterSetting()
    {
        string filePath = FileName(mIndex);
        //있으면 인포를 바꾸고
        if (File.Exists(filePath))
        {
            isClick = true;
            // A filled slot shows the character and background stored in its album record.
            mCharData = GameDBDataManager.Instance.GetAlbumData(filePath);
            StartCoroutine(CharacterInit(mCharData.Key));
            mBG = mCharData.BG;

        }
        //없으면 저장되어있는 값을 활용.
        else
        {
            if (isClick == false)
            {
                return;
            }

            isClick = false;
            // An empty slot shows the character from the CHARACTER_NUM preference and its
            // "BG_<key>" background preference, defaulting to "bg_1".
            mCharData = GameDBDataManager.Instance.GetCharacterData(Prefs.GetString(Prefs.CHARACTER_NUM, string.Empty));
            StartCoroutine(CharacterInit(mCharData.Key));
            mBG = Prefs.GetString(string.Format("BG_{0}", mCharData.Key), "bg_1");
        }

        //배경
        spBG.sprite2D = AssetBundleManager.Instance.getObject("BG.assetBundle", mBG, typeof(Sprite)) as Sprite;
    }


    IEnumerator CharacterInit(string charKey)
    {
        //캐릭터 이동
        int charNum = 0;
        // Linear search; the last match wins, and index 0 is used when no key matches.
        for (int i = 0; i < GetXmlData.Instance.mCharacterListData.Count; i++)
        {
            if (charKey == GetXmlData.Instance.mCharacterListData[i].Key)
            {
                charNum = i;
            }
        }

        mChangeAni.Play("AlbumChangeAni");
        yield return new WaitForEndOfFrame();

        //이전 캐릭터 끄기
        for (int i = 0; i < obCharacter.transform.childCount; i++)
        {
            GameObject go = obCharacter.transform.GetChild(i).gameObject;
            // Destroy takes effect at the end of the frame, which is why a frame passes before the
            // new character is created.
            Destroy(go);
        }

        yield return new WaitForEndOfFrame();

        //캐릭터 설정
        string loadName = string.Format("Prefab/Character/Prefab{0}", mCharData.Key);
        GameObject prefabCharacter = Resources.Load(loadName) as GameObject;
        GameObject character = Instantiate(prefabCharacter);
        Transform rectTransform = character.GetComponent<Transform>();
        rectTransform.SetParent(obCharacter.transform);
        rectTransform.localPosition = new Vector3(0, 0, 0);
        rectTransform.localScale = new Vector3(1, 1, 1);

        mCharacterData = GetXmlData.Instance.mCharacterListData[charNum];

        mPreCharacter = character.GetComponent<PreCharacter>();
        mPreCharacter.StyleSetting(mCharData);
        mPreCharacter.CharacterPos(mCharacterData);

        // spBG_Back receives the same background 0.3 seconds after the new character is placed.
        yield return new WaitForSeconds(0.3f);

        spBG_Back.sprite2D = AssetBundleManager.Instance.getObject("BG.assetBundle", mBG, typeof(Sprite)) as Sprite;
    }

    //============================================================= 팝업 관련 =============================================================
    public void MessageCheck(IMessage rMessage)
    {
        // The message carries the popup mode string.
        string mType = (string)rMessage.Data;

        //앨범의 데이터로 스타일을 바꿔준다. 
        if (mType.Equals("Load"))
        {
            string filePath = FileName(mIndex);

            mCharData = GameDBDataManager.Instance.GetAlbumData(filePath);
            mBG = mCharData.BG;

            // Load writes the album record into the current data and preferences so the saved
            // style and background become the current ones.
            GameDBDataManager.Instance.DataUpdate(mCharData);

            Prefs.SetString(Prefs.CHARACTER_NUM, mCharData.Key);
            Prefs.SetString(string.Format("BG_{0}", mCharData.Key), mBG);
            MessageDispatcher.SendMessageData("tost_mes", Localization.Get("Text_1_40", true));
            SoundManager.Instance.SoundPlay(SoundManager.SOUND_TYPE.effect, "Se_Button");
        }
        //앨범 데이터 삭제
        else if (mType.Equals("Delete"))
        {
            // Set so the OnCharacterSetting call below rebuilds the preference character for the
            // now-empty slot.
            isClick = true;

            string filePath = FileName(mIndex);
            if (File.Exists(filePath))
            {
                AlbumData mAlbumData = new AlbumData();
                mAlbumData.Name = filePath;

                // The database record is removed before the file, and the slot's sprite is nulled
                // so the list shows it as empty.
                GameDBDataManager.Instance.AlbumDeleteData(mAlbumData);
                File.Delete(filePath);

                AlbumList[mIndex] = null;
                mListView.Refresh(false);
                OnBtnCheck();

                OnCharacterSetting();
            }

            SoundManager.Instance.SoundPlay(SoundManager.SOUND_TYPE.effect, "Se_Button");
        }
        //앨범 데이터 저장
        else if (mType.Equals("Save"))
        {
            // Saves are ignored during a capture; a capture starts only for an empty slot, though
            // the toast and camera sound play either way.
            if (isSave == false)
            {
                return;
            }

            isClick = true;

            string filePath = FileName(mIndex);

            if (!File.Exists(filePath))
            {
                StartCoroutine(ScreenShotSetting(filePath));
            }
            MessageDispatcher.SendMessageData("tost_mes", Localization.Get("Text_1_44", true));
            SoundManager.Instance.SoundPlay(SoundManager.SOUND_TYPE.effect, "Se_Camera"); 

        }
    }

    //============================================================= 스크린샷 =============================================================
    IEnumerator ScreenShotSetting(string fileName)
    {
        // Stays false until AlbumSave finishes, blocking slot changes and further saves.
        isSave = false;
        // An off-screen copy of the scene is built under obScreenChar: background first, then old
        // children cleared.
        obScreenChar.GetComponent<UI2DSprite>().sprite2D = AssetBundleManager.Instance.getObject("BG.assetBundle", mBG, typeof(Sprite)) as Sprite;

        for (int i = 0; i < obScreenChar.transform.childCount; i++)
        {
            GameObject go = obScreenChar.transform.GetChild(i).gameObject;
            Destroy(go);
        }

        yield return new WaitForEndOfFrame();

        string loadName = string.Format("Prefab/Character/Prefab{0}", mCharData.Key);
        GameObject prefabCharacter = Resources.Load(loadName) as GameObject;

        GameObject character = Instantiate(prefabCharacter);
        Transform rectTransform = character.GetComponent<Transform>();
        rectTransform.SetParent(obScreenChar.transform);
        rectTransform.localPosition = new Vector3(0, 0, 0);
        rectTransform.localScale = new Vector3(1, 1, 1);

        // Styled from the character key only, with null passed in place of album data; positions
        // come from mCharacterData set by the last CharacterInit.
        character.GetComponent<PreCharacter>().StyleSetting(null, mCharData.Key);
        character.GetComponent<PreCharacter>().ScreenCharacterPos(mCharacterData);
        character.SetActive(true);

        yield return new WaitForEndOfFrame();


        // The write runs in its own coroutine after the off-screen character has had a frame to
        // appear.
        StartCoroutine(AlbumSave(fileName));
    }

    IEnumerator AlbumSave(string fileName)
    {
        obScreen.SetActive(true);

        // The database record is written before the image, keyed by the same file path.
        GameDBDataManager.Instance.AlbumDataSave(fileName, mCharData.Key);

        yield return new WaitForSeconds(0.1f);
        Texture2D texture = mScreenshot.takeScreenShotTexture();

        byte[] bytes = texture.EncodeToPNG();
        File.WriteAllBytes(fileName, bytes);
        Rect rect = new Rect(0, 0, texture.width, texture.height);
        // This sprite uses a bottom-left pivot, unlike the centred pivot used when loading in
        // Start.
        AlbumList[mIndex] = Sprite.Create(texture, rect, new Vector2(0, 0));
        mListView.Refresh(false);
        OnBtnCheck();

        isSave = true;
    }
}

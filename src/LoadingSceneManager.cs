using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;    //Needed for scene merging

public class LoadingSceneManager : MonoBehaviour
{
    public static bool wasLoadingScreenFired = false;   //We can skip loading scene if it was fired at least once.

    private const float MIN_LOADING_TIME = 3f;
    private AsyncOperation loadingGameScene;
    private AsyncOperation loadingStartGameScene;
    private float loadingTime = 0f;
    private bool completed = false;
    private bool loginToRankingInvoked = false;

    [SerializeField] private Image loadingSliderImage;
    [SerializeField] private Text hintText;
    [SerializeField] private GameObject loadingSceneHolder;
    [SerializeField] private HintsDB hintsDB;
    [SerializeField] private Image bgImage;
    private int stabilizer = 2; //Loading Bar always starts going backwards lol!

    public bool IsCustomAdShowing { get; set; }
    public bool IsEulaShowing { get; set; }

    private void Awake()
    {
        bgImage.sprite = Resources.Load<Sprite>("blurBG");
    }

    // Use this for initialization
    private void Start()
    {
        wasLoadingScreenFired = true;     //This variable is static, and it will live for the game duration.

        hintText.text = hintsDB.GetHint();

        loadingGameScene = SceneManager.LoadSceneAsync("Scenes/GameScene", LoadSceneMode.Additive);
        loadingStartGameScene = SceneManager.LoadSceneAsync(TVFilter.GetRealName("Scenes/StartGameScene"), LoadSceneMode.Additive);

        // With activation held back, Unity reports progress only up to 0.9, which is why the
        // completion check tests for 0.9.
        loadingGameScene.allowSceneActivation = false; //We want to control when the scene is switched.
        loadingStartGameScene.allowSceneActivation = false; //We want to control when the scene is switched.
    }

    // Update is called once per frame
    private void Update()
    {
        // The first two frames are skipped. After that the bar shows the lower of elapsed time
        // over 3 s and average load progress plus 0.1, so 1.5 s with both scenes at 0.9 gives 0.5.
        if (stabilizer-- > 0)
        {
            return;
        }
        //Increase the loading time counter.
        loadingTime += Time.deltaTime;

        //Set the loading bar value.
        loadingSliderImage.fillAmount = Mathf.Min(loadingTime / MIN_LOADING_TIME, ((loadingGameScene.progress + loadingStartGameScene.progress) / 2) + 0.1f);

        // Requested once, and only while no custom ad or EULA is on screen.
        if (!loginToRankingInvoked && !IsCustomAdShowing && !IsEulaShowing)
        {
            loginToRankingInvoked = true;
            FindObjectOfType<CascadeInternetRequests>().LoginToRankingInstant();
        }

        //Check to see if we have everything ready to complete the loading process.
        if (!completed && loadingGameScene.progress >= 0.9f && loadingStartGameScene.progress >= 0.9f && loadingTime >= MIN_LOADING_TIME
            && !IsCustomAdShowing
            && !IsEulaShowing)
        {
            //Indicate that we've already finalized the asynchronous loading.
            completed = true;
            //Finish everything.
            StartCoroutine(ActivateLoadedScenes());
        }
    }

    private IEnumerator ActivateLoadedScenes()
    {
        // Captured before activation, while the loading scene is still active, so it can be merged
        // into GameScene.
        Scene sourceScene = SceneManager.GetActiveScene();
        //Activate the async loaded scene aswell.
        loadingGameScene.allowSceneActivation = true;
        loadingStartGameScene.allowSceneActivation = true;

        //Wait till the scene is completly loaded.
        while (!loadingGameScene.isDone || !loadingStartGameScene.isDone)
        {
            yield return null;
        }
        // One extra frame after isDone before looking GameScene up by name.
        yield return null;

        Scene destinationScene = SceneManager.GetSceneByName("GameScene");
        //We need to wait till the scene is loaded and valid.
        while (!destinationScene.isLoaded || !destinationScene.IsValid())
        {
            yield return null;
        }

        //Merge the loading scene and the game scene.
        SceneManager.MergeScenes(sourceScene, destinationScene);
        // Two frames pass after the merge before the sprite is unloaded and the holder destroyed.
        yield return null ;
        yield return null;
        Sprite bgSprite = bgImage.sprite;
        // The sprite came from Resources.Load in Awake; the Image reference is cleared right
        // after, so nothing points at the unloaded asset.
        Resources.UnloadAsset(bgSprite);
        bgImage.sprite = null;
        Destroy(loadingSceneHolder);
    }
}

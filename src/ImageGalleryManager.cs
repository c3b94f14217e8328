/*
 * Builds a swipeable NGUI image gallery from the .jpg files in a folder that Start first copies
 * out of streaming assets into persistent data. Load, which builds only until a grid is cleared
 * again, creates one item per file in the main grid and, optionally, in a thumbnail grid whose
 * items load at once. Main images load only within a window of cacheSize items around the current
 * one. Selection reaches loadCurrentImage from an item's onClickAction, from the first Load and
 * from the centring callback after a swipe. scrollingByCode keeps a centring started in code from
 * loading twice.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Linq;

public class ImageGalleryManager : MonoBehaviour {

    public int cacheSize = 3; // must be odd number

    public string imagesDataPath; // file with < .jpg > images
    public bool usePersistentDataPath;
    private string baseDataPath
    {
        get { return (usePersistentDataPath) ? Application.persistentDataPath : Application.streamingAssetsPath; }
    }
    public float thumbResizePercent;
    public UIPanel GalleryPanel;
    public UIWidget imageGallerySprite;
    public UIGrid thumbGallery;
    public UIGrid imageGallery;
    public UIButton closeImagePopup;
    public UIScrollBar scrollbar;
    public GameObject imageItemPrefab;
    public bool useThumbGallery = false;
    public GameObject thumbItemPrefab;
    public FullScreenImageController m_fullScreenImageController;

    private List<string> imagesList;

    private int currentIdx;

    [HideInInspector]
    public ImageGalleryItem currentImage;

    /// <summary>
    /// True while a centring started in code is pending, so that the next onFinished callback is
    /// skipped once.
    /// </summary>
    private bool scrollingByCode;

    // Use this for initialization
    void Start() 
    {
        CopyImagesGallery();
        // CopyImagesGallery reads imagesDataPath as a folder name relative to streaming assets, so
        // it must run before the next lines turn the field into a full path under persistent data.
        usePersistentDataPath = true;
        imagesDataPath = baseDataPath + "/" + imagesDataPath;

        clearGalleryImage(thumbGallery);
    }

    public void OnEnable()
    {
        // Paired with OnDisable, so a swipe that ends centred on an item calls loadAfterScroll
        // only while this component is enabled.
        imageGallery.GetComponent<UICenterOnChild>().onFinished += loadAfterScroll;
    }

    public void OnDisable()
    {
        imageGallery.GetComponent<UICenterOnChild>().onFinished -= loadAfterScroll;
    }

    public void UnLoad()
    {
        GalleryPanel.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Set at the end of Load and cleared by clearGalleryImage, so a second Load only shows the
    /// panel until a grid has been cleared.
    /// </summary>
    bool loaded;
    public void Load()
    {
        GalleryPanel.gameObject.SetActive(true);

        if (loaded)
        {
            return;
        }

        imageGallery.cellHeight = imageGallerySprite.height;
        // The extra 300 leaves a gap between neighbouring images.
        imageGallery.cellWidth = imageGallerySprite.width + 300;

        StartCoroutine(clearGalleryImage(imageGallery));
        if (useThumbGallery)
        {
            StartCoroutine(clearGalleryImage(thumbGallery));
        }

        if (!useThumbGallery)
        {
            thumbGallery.gameObject.SetActive(false);
        }

        imagesList = loadImageFolder();
        for(int i = 0; i < imagesList.Count; i++)
        {
            // StartCoroutine runs each body up to its first yield at once, so every item is
            // parented before Reposition below. With downloadImmediate false, no texture is loaded
            // here; only the cache window in loadCurrentImage does that.
            StartCoroutine(loadTextureCoroutine(imageGallery, imageItemPrefab, imagesList[i], false, false));
        }
        imageGallery.Reposition();

        if (useThumbGallery)
        {
            thumbGallery.gameObject.SetActive(true);
            //Load Thumbnail
            for (int i = 0; i < imagesList.Count; i++)
            {
                // Thumbnails start loading at once, each scaled by thumbResizePercent.
                StartCoroutine(loadTextureCoroutine(thumbGallery, thumbItemPrefab, imagesList[i], true, true));
            }
            thumbGallery.Reposition();

            // The main gallery stays hidden until a thumbnail is chosen, and loadCurrentImage then
            // swaps the two.
            imageGallery.gameObject.SetActive(false);
            if (scrollbar != null)
            {
                scrollbar.gameObject.SetActive(true);
            }
        }
        else
        {
            imageGallery.gameObject.SetActive(true);
            // A folder with no .jpg has no first picture to load and centre on.
            if (imagesList.Count > 0)
            {
                loadCurrentImage(imageGallery.GetChild(0).GetComponent<ImageGalleryItem>());
                scrollingByCode = true;
                imageGallery.GetComponent<UICenterOnChild>().CenterOn(imageGallery.GetChild(0));
            }
            if (scrollbar != null)
            {
                scrollbar.gameObject.SetActive(false);
            }
        }
        loaded = true;
    }

    private List<string> loadImageFolder()
    {
        Debug.Log("Loading folder :" + imagesDataPath);
        List<string> filenamesList = new List<string>();
        // Both patterns are added so upper-case extensions are found where file names are
        // case-sensitive. Where they are not, both find the same files, listed once.
        filenamesList.AddRange(Directory.GetFiles(imagesDataPath, "*.jpg"));
        filenamesList.AddRange(Directory.GetFiles(imagesDataPath, "*.JPG"));
        return filenamesList.Distinct().ToList();
    }

    public IEnumerator clearGalleryImage(UIGrid gridToClean)
    {
        gridToClean.gameObject.SetActive(false);
        // Destroy is deferred to the end of the frame, so enumerating the children while
        // destroying them still visits each one.
        foreach (Transform child in gridToClean.transform)
        {
            UITexture tex = child.GetComponent<UITexture>();
            if (tex != null)
            {
                // A texture created at runtime is a separate asset, and destroying its GameObject
                // does not free it.
                Destroy(tex.mainTexture);
            }
            ImageGalleryItem item = child.GetComponent<ImageGalleryItem>();
            if (item != null)
            {
                item.DestroyGameObject();
            }
            Destroy(child.gameObject);
            gridToClean.RemoveChild(child);
        }

        gridToClean.repositionNow = true;
        gridToClean.Reposition();
        loaded = false;
        yield return new WaitForEndOfFrame();
    }

    public void loadAfterScroll()
    {
        // A centring started by ScrollOn or Load has already loaded its image, so that one callback
        // only clears the flag.
        if (!scrollingByCode)
        {
            Debug.Log("Call Load after scroll");
            loadCurrentImage(imageGallery.GetComponent<UICenterOnChild>().centeredObject.GetComponent<ImageGalleryItem>());
        }
        else
        {
            scrollingByCode = false;
        }
    }

    public void ScrollOn(ImageGalleryItem thumbSelectedItem)
    {
        // Thumbnail and main items share an ID, the file path set in loadTextureCoroutine, so this
        // finds the same picture in the main grid. If none matches, nothing is centred.
        ImageGalleryItem imageItem = imageGallery.GetComponentsInChildren<ImageGalleryItem>().FirstOrDefault(obj => obj.ID == thumbSelectedItem.ID);

        if (imageItem != null)
        {
            scrollingByCode = true;
            imageGallery.GetComponent<UICenterOnChild>().CenterOn(imageItem.transform);
        }
    }

    public void loadCurrentImage(ImageGalleryItem thumbSelectedItem)
    {
        currentImage = thumbSelectedItem;

        if (useThumbGallery)
        {
            imageGallery.gameObject.SetActive(true);
            thumbGallery.gameObject.SetActive(false);
            if (scrollbar != null)
            {
                scrollbar.gameObject.SetActive(false);
            }
        }


        currentIdx = System.Array.FindIndex(imageGallery.GetComponentsInChildren<ImageGalleryItem>(), obj => obj.ID == currentImage.ID);

        for (int i = 0; i < imageGallery.transform.childCount; i++)
        {
            ImageGalleryItem temp = imageGallery.GetChild(i).GetComponent<ImageGalleryItem>();

            // With cacheSize 3 the half-width is 1. For currentIdx 4, items 3 to 5 are processed
            // if not yet finished, and every other item is cleared.
            if (i >= currentIdx - (cacheSize - 1) / 2 && i <= currentIdx + (cacheSize - 1) / 2)
            {// in cache range
                if (!temp.hasFinished)
                {
                    temp.process();
                }
            }
            else
            {
                temp.clear();
            }
        }
    }

    public IEnumerator loadTextureCoroutine(UIGrid gridGallery, GameObject galleryItemPrefab, string imgPath, bool downloadImmediate, bool isThumb)
    {

        GameObject newItemProject = Instantiate(galleryItemPrefab);
        // Setting parent keeps the world transform, so scale and position are reset to make the
        // item sit as a plain grid cell.
        newItemProject.transform.parent = gridGallery.transform;
        newItemProject.transform.localScale = Vector3.one;
        newItemProject.transform.localPosition = Vector3.zero;
        if (!string.IsNullOrEmpty(imgPath))
        {
            newItemProject.name = Path.GetFileName(imgPath);
        }

        UISprite sprite = newItemProject.GetComponent<UISprite>();

        ImageGalleryItem item = newItemProject.GetComponent<ImageGalleryItem>();
        item.ImagePath = imgPath;
        item.ID = imgPath;
        // A selection loads the cache window around the item and then centres the main grid on it,
        // flagging that centring as code-driven.
        item.onClickAction = (i) =>
        {
            loadCurrentImage(i);
            ScrollOn(i);
        };
        UIButton l_button = newItemProject.GetComponent<UIButton>();
        // SetFullScreenDelegate reads UIButton.current, the button being clicked, and passes that
        // object's own UITexture texture to the full-screen view.
        EventDelegate.Add(l_button.onClick, SetFullScreenDelegate);
        l_button.defaultColor = Color.white;
        l_button.disabledColor = Color.white;
        l_button.hover = Color.white;
        l_button.pressed = Color.white;

        if (!string.IsNullOrEmpty(imgPath) && downloadImmediate)
        {
            if (isThumb)
                item.process(thumbResizePercent);
            else
                item.process();

            // When loading at once, the coroutine ends only after the item reports hasFinished,
            // checking once per frame.
            while (!item.hasFinished)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        yield return 0;

    }
    public void SetFullScreenDelegate()
    {
        m_fullScreenImageController.Init(UIButton.current.GetComponent<UITexture>().mainTexture);
    }

    private void CopyImagesGallery()
    {
        // Any earlier copy is deleted first, so files from a previous extraction do not remain in
        // the persistent folder.
        if (Directory.Exists(Application.persistentDataPath + "/" + imagesDataPath + "/"))
        {
            Directory.Delete(Application.persistentDataPath + "/" + imagesDataPath + "/", true);
        }
        TelletiaZipBehaviour.ExtractAndroidStreamingAssetFolder(imagesDataPath + "/",
                                                                Application.persistentDataPath + "/" + imagesDataPath + "/");
    }
}

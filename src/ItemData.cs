/*
 * Row object for item records. String properties turn null into an empty string, while Type and
 * Category keep their values as text and parse them to int on every read.
 */
using System;

public class ItemData
{
    private string mKey = string.Empty;

    /// <summary>
    /// The setter stores an empty string for null, so Key never returns null. Video and the image
    /// properties repeat this rule.
    /// </summary>
    public string Key
    {
        get { return mKey; }
        set
        {
            if (value == null)
            {
                mKey = string.Empty;
            }
            else
            {
                mKey = value.ToString();
            }
        }
    }

    private string mVideo = string.Empty;

    public string Video
    {
        get { return mVideo; }
        set
        {
            if (value == null)
            {
                mVideo = string.Empty;
            }
            else
            {
                mVideo = value.ToString();
            }
        }
    }

    private string mType = string.Empty;

    /// <summary>
    /// Stored as text and parsed on each get. Setting 3 stores "3" and reads back 3, but reading
    /// before any set parses the empty string, and int.Parse throws FormatException.
    /// </summary>
    public int Type { get { return int.Parse(mType); } set { mType = value.ToString(); } }

    private string mCategory = string.Empty;

    /// <summary>
    /// Same text-backed int as Type. GameDBInfoManager.GetItemData filters rows on this column.
    /// </summary>
    public int Category { get { return int.Parse(mCategory); } set { mCategory = value.ToString(); } }

    private string mImageName = string.Empty;

    public string ImageName
    {
        get { return mImageName; }
        set
        {
            if (value == null)
            {
                mImageName = string.Empty;
            }
            else
            {
                mImageName = value.ToString();
            }
        }
    }

    /// <summary>
    /// ImageSub1 to ImageSub3 follow the same null-to-empty rule as ImageName.
    /// </summary>
    private string mImageSub1 = string.Empty;

    public string ImageSub1
    {
        get { return mImageSub1; }
        set
        {
            if (value == null)
            {
                mImageSub1 = string.Empty;
            }
            else
            {
                mImageSub1 = value.ToString();
            }
        }
    }

    private string mImageSub2 = string.Empty;

    public string ImageSub2
    {
        get { return mImageSub2; }
        set
        {
            if (value == null)
            {
                mImageSub2 = string.Empty;
            }
            else
            {
                mImageSub2 = value.ToString();
            }
        }
    }

    private string mImageSub3 = string.Empty;

    public string ImageSub3
    {
        get { return mImageSub3; }
        set
        {
            if (value == null)
            {
                mImageSub3 = string.Empty;
            }
            else
            {
                mImageSub3 = value.ToString();
            }
        }
    }
}

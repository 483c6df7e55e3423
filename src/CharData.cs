/*
 * Holds a set of string columns for a SQLite table keyed by Key, with the same columns as
 * AlbumData but without Name. Each property wraps a private field whose setter swaps null for a
 * default, so no getter returns null: the default is an empty string for every column except Base,
 * whose default is "true". Setting Top to null, for instance, leaves Top returning "", while
 * setting Base to null leaves it returning "true".
 */
using UnityEngine;



public class CharData  {

    /// <summary>
    /// Backing fields begin at their setters' null fallbacks, so an unset column and one assigned
    /// null read the same.
    /// </summary>
    private string mKey = string.Empty;
    /// <summary>
    /// Stored by default as the text "true" rather than as a bool.
    /// </summary>
    private string mBase = "true";
    private string mBody = string.Empty;
    private string mHair = string.Empty;
    private string mHairBack = string.Empty;
    private string mFace = string.Empty;
    private string mEyebrow = string.Empty;
    private string mAcc1 = string.Empty;
    private string mAcc2 = string.Empty;
    private string mAcc3 = string.Empty;
    private string mAcc4 = string.Empty;
    private string mOuter = string.Empty;
    private string mOuterBack = string.Empty;
    private string mTop = string.Empty;
    private string mBottom = string.Empty;
    private string mSet = string.Empty;
    private string mSub1 = string.Empty;
    private string mSub2 = string.Empty;
    private string mSub3 = string.Empty;
    private string mSub4 = string.Empty;
    private string mBG = string.Empty;

	/// <summary>
	/// Key is the primary key here, so the mapped table holds one record per Key value; assigning
	/// null stores an empty string as the key.
	/// </summary>
	[SQLite.Attribute.PrimaryKey]
	public string Key {
		get { return this.mKey; }
		set { if( null == value ) { value = string.Empty; this.mKey = value.ToString(); } else { this.mKey = value.ToString(); } }
	}

	public string Base {
		get { return this.mBase; }
		// Null is turned into "true", not "", unlike the other setters; an explicit empty string
		// is kept as empty, so clearing Base with "" and clearing it with null give different
		// values.
		set { if( null == value ) { value = "true"; this.mBase = value.ToString(); } else { this.mBase = value.ToString(); } }
	}

	public string HairBack {
		get { return this.mHairBack; }
		set { if( null == value ) { value = string.Empty; this.mHairBack = value.ToString(); } else { this.mHairBack = value.ToString(); } }
	}

	public string OuterBack {
		get { return this.mOuterBack; }
		set { if( null == value ) { value = string.Empty; this.mOuterBack = value.ToString(); } else { this.mOuterBack = value.ToString(); } }
	}

	public string Body {
		get { return this.mBody; }
		// This follows the same pattern as every non-Base setter: ToString on a string yields the
		// same string, so only null is changed.
		set { if( null == value ) { value = string.Empty; this.mBody = value.ToString(); } else { this.mBody = value.ToString(); } }
	}

	public string Bottom {
		get { return this.mBottom; }
		set { if( null == value ) { value = string.Empty; this.mBottom = value.ToString(); } else { this.mBottom = value.ToString(); } }
	}

	public string Top {
		get { return this.mTop; }
		set { if( null == value ) { value = string.Empty; this.mTop = value.ToString(); } else { this.mTop = value.ToString(); } }
	}

	public string Outer {
		get { return this.mOuter; }
		set { if( null == value ) { value = string.Empty; this.mOuter = value.ToString(); } else { this.mOuter = value.ToString(); } }
	}

	public string Face {
		get { return this.mFace; }
		set { if( null == value ) { value = string.Empty; this.mFace = value.ToString(); } else { this.mFace = value.ToString(); } }
	}

	public string Eyebrow {
		get { return this.mEyebrow; }
		set { if( null == value ) { value = string.Empty; this.mEyebrow = value.ToString(); } else { this.mEyebrow = value.ToString(); } }
	}

	public string Hair {
		get { return this.mHair; }
		set { if( null == value ) { value = string.Empty; this.mHair = value.ToString(); } else { this.mHair = value.ToString(); } }
	}

	public string Set {
		get { return this.mSet; }
		set { if( null == value ) { value = string.Empty; this.mSet = value.ToString(); } else { this.mSet = value.ToString(); } }
	}

	public string Acc1 {
		get { return this.mAcc1; }
		set { if( null == value ) { value = string.Empty; this.mAcc1 = value.ToString(); } else { this.mAcc1 = value.ToString(); } }
	}

	public string Acc2 {
		get { return this.mAcc2; }
		set { if( null == value ) { value = string.Empty; this.mAcc2 = value.ToString(); } else { this.mAcc2 = value.ToString(); } }
	}

	public string Acc3 {
		get { return this.mAcc3; }
		set { if( null == value ) { value = string.Empty; this.mAcc3 = value.ToString(); } else { this.mAcc3 = value.ToString(); } }
	}

	public string Acc4 {
		get { return this.mAcc4; }
		set { if( null == value ) { value = string.Empty; this.mAcc4 = value.ToString(); } else { this.mAcc4 = value.ToString(); } }
	}

	public string Sub1 {
		get { return this.mSub1; }
		set { if( null == value ) { value = string.Empty; this.mSub1 = value.ToString(); } else { this.mSub1 = value.ToString(); } }
	}

	public string Sub2 {
		get { return this.mSub2; }
		set { if( null == value ) { value = string.Empty; this.mSub2 = value.ToString(); } else { this.mSub2 = value.ToString(); } }
	}

	public string Sub3 {
		get { return this.mSub3; }
		set { if( null == value ) { value = string.Empty; this.mSub3 = value.ToString(); } else { this.mSub3 = value.ToString(); } }
	}

	public string Sub4 {
		get { return this.mSub4; }
		set { if( null == value ) { value = string.Empty; this.mSub4 = value.ToString(); } else { this.mSub4 = value.ToString(); } }
	}

	public string BG {
		get { return this.mBG; }
		// BG, like the part columns, stores any non-null string unchanged and turns null into an
		// empty string.
		set { if( null == value ) { value = string.Empty; this.mBG = value.ToString(); } else { this.mBG = value.ToString(); } }
	}
}

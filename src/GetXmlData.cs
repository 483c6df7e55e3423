/*
 * Holds character, story and message records read from XML under an Xml/ folder whose subfolder is
 * BaseScene.LANGUAGE_TYPE. Init fills the character list, while StoryInit and MessageInit each
 * swap in the story or message list for one named file, so the public lists hold data only after
 * the matching call.
 */
using UnityEngine;
using System.Collections.Generic;
public class GetXmlData :Day7SDK.Singleton<GetXmlData>
{
    /// <summary>
    /// One character record, with every field kept as a string defaulting to empty.
    /// </summary>
    public class CharacterData
    {
        public string       Name            = string.Empty;
        public string       Key             = string.Empty;
        public string       Open            = string.Empty;
        public string       Age             = string.Empty;
        public string       ImageNameCard   = string.Empty;
        public string       Catagory        = string.Empty;
        public string       SmallPos        = string.Empty;
        public string       SmallSize       = string.Empty;
        public string       UrlAOS          = string.Empty;
        public string       UrlIOS          = string.Empty;
        public string       Explanation     = string.Empty;
    }

    public class StoryData
    {
        public string bg = string.Empty;
        public string Ani = string.Empty;
        public string type = string.Empty;
        public string Name = string.Empty;
        public string message = string.Empty;
        public string ManSize = string.Empty;
        public string ManPosition = string.Empty;
        public string GirlSize = string.Empty;
        public string GirlPosition = string.Empty;
    }

    public class MessageData
    {
        public string Message = string.Empty;
    }

    public List<CharacterData> mCharacterListData = new List<CharacterData>();
    public List<StoryData> mStoryData = new List<StoryData>();
    public List<MessageData> mMesData = new List<MessageData>();
    public GetXmlData()
    {
    }

    public void Init()
    {
        // Assignment replaces the whole list, so calling Init again does not stack entries onto
        // earlier ones.
        mCharacterListData = XmlParser.Read<CharacterData>(string.Format("Xml/{0}/CharacterData", BaseScene.LANGUAGE_TYPE), false, false);
    }

    public void StoryInit(string fileName)
    {
        mStoryData = new List<StoryData>();
        // fileName picks one story file: for example "Ch1" reads Xml/<language>/Story/Ch1.
        mStoryData = XmlParser.Read<StoryData>(string.Format("Xml/{0}/Story/{1}", BaseScene.LANGUAGE_TYPE, fileName), false, false);
    }

    public void MessageInit(string fileName)
    {
        mMesData = new List<MessageData>();
        // Message files carry a _Mes suffix, so fileName "Ch1" reads
        // Xml/<language>/Message/Ch1_Mes.
        mMesData = XmlParser.Read<MessageData>(string.Format("Xml/{0}/Message/{1}_Mes", BaseScene.LANGUAGE_TYPE, fileName), false, false);
    }
}

/*
 * Shows an option only when the party's hero meets class, origin and presence rules and has a
 * matching tagged response. Validate looks up player info and the hero and checks each
 * requirement. It then walks heroOptions in order and takes the first response whose tag is empty
 * or held by the hero; a class response matching the hero's class can override that response's
 * text and target. The chosen text becomes mainText, optionally prefixed with a coloured label
 * built by AffixTag. On success, the options listed in ifValidated_turnOff are deactivated.
 */
using Boo.Lang.Runtime;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public partial class EventOption_Hero : EventOption_Default
{
    public bool heroMustBePresent = true;
    public CharacterClass.ClassName heroClassMustBe = CharacterClass.ClassName.Null;
    /// <summary>
    /// A negative value disables this check; 0 or above must equal hero.origin_class.
    /// heroCrawlerOriginMustBe works the same way against origin_crawler.
    /// </summary>
    public int heroClassOriginMustBe = -1;
    public int heroCrawlerOriginMustBe = -1;
    private string cacheText;
    private string usingTag;
    private string show;
    private PlayerCharacter hero = null;
    /// <summary>
    /// When true, a matched option gets the coloured requirement label from AffixTag.
    /// </summary>
    public bool addReqText = true;
    /// <summary>
    /// These options are deactivated only after this option has passed every check.
    /// </summary>
    public EventOption[] ifValidated_turnOff = new EventOption[0];
    private string affixText = string.Empty;
    private PlayerInfo pi = null;

    public override void Awake()
    {
        // Captures the authored text, so cacheText holds a value before any response has matched.
        cacheText = mainText;
    }

    public override bool Validate()
    {
        // PlayerInfo is fetched lazily and cached. Without it, or without a hero, the option is
        // rejected.
        if (!pi)
        {
            pi = Game.GetPlayerInfo();
        }
        if (!pi)
        {
            return false;
        }
        hero = pi.Party.GetHero();
        if (!hero)
        {
            return false;
        }
        // ClassName.Null means any class is accepted.
        if (heroClassMustBe != CharacterClass.ClassName.Null && hero.Class.InternalName != heroClassMustBe)
        {
            Debug.Log(this + " failed validation: hero class " + hero.Class.InternalName + " does not match required " + heroClassMustBe);
            return false;
        }
        if (heroClassOriginMustBe >= 0 && hero.origin_class != heroClassOriginMustBe)
        {
            Debug.Log(this + " failed validation: hero class ORIGIN " + hero.origin_class + " does not match required " + heroClassOriginMustBe);
            return false;
        }
        if (heroCrawlerOriginMustBe >= 0 && hero.origin_crawler != heroCrawlerOriginMustBe)
        {
            Debug.Log(this + " failed validation: hero class ORIGIN " + hero.origin_crawler + " does not match required " + heroCrawlerOriginMustBe);
            return false;
        }
        // When presence is required, the hero must be among the selected living characters;
        // otherwise being alive is enough.
        if (heroMustBePresent)
        {
            if (!pi.Party.GetSelectedCharacters_Living().Contains(hero))
            {
                return false;
            }
        }
        else if (!hero.GetIsAlive())
        {
            return false;
        }
        bool matched = false;
        // The first match wins, so array order sets priority and an empty needsTag acts as a
        // catch-all. For example, with options [FRINGE, empty], a hero without FRINGE gets the
        // second entry and usingTag becomes empty.
        for (int i = 0; i < heroOptions.Length; i++)
        {
            EventOption_Hero.HeroResponse heroResponse = heroOptions[i];
            if (heroResponse != null && (heroResponse.needsTag == string.Empty || hero.HasTag(heroResponse.needsTag)))
            {
                cacheText = heroResponse.response;
                // onSelect is replaced only when a target is assigned; otherwise it keeps its
                // current value.
                if (heroResponse.option)
                {
                    onSelect = heroResponse.option;
                }
                // The first class response whose needsClass equals the hero's class replaces the
                // text and, if set, the target. Otherwise the response's own values stand.
                for (int j = 0; j < heroResponse.ClassResponses.Length; j++)
                {
                    EventOption_Hero.ClassResponse classResponse = heroResponse.ClassResponses[j];
                    if (classResponse != null && classResponse.needsClass == hero.Class.InternalName)
                    {
                        cacheText = classResponse.response;
                        if (classResponse.option)
                        {
                            onSelect = classResponse.option;
                        }
                        break;
                    }
                }
                usingTag = heroResponse.needsTag;
                matched = true;
                break;
            }
        }
        // mainText is assigned even when nothing matched, before the false return below.
        mainText = cacheText;
        if (matched && addReqText)
        {
            AffixTag(usingTag);
            // affixText always contains at least the colour tags, so this test passes and the
            // prefix is added even when no label text was chosen.
            if (affixText != string.Empty)
            {
                mainText = affixText + mainText;
            }
        }
        if (!matched)
        {
            return false;
        }
        // Reached only after a match, because the unmatched case returned above.
        if (matched && ifValidated_turnOff.Length > 0)
        {
            for (int k = 0; k < ifValidated_turnOff.Length; k++)
            {
                EventOption eventOption = ifValidated_turnOff[k];
                if (eventOption)
                {
                    eventOption.SetIsActive(false);
                }
            }
        }
        return true;
    }

    private void AffixTag(string s)
    {
        // Builds the opening colour tag, an optional tag label, an optional class label and the
        // closing tag. Unknown or empty tags add no tag label. For example, "URCHIN" with no class
        // requirement yields the colour-wrapped "[Street Knowledge]".
        string str = "<color=#72caee>";
        string left = s;
        if (left == "URCHIN")
        {
            str += "<i>[Street Knowledge]  </i>";
        }
        else if (left == "AFFLUENT")
        {
            str += "<i>[Formal Education]  </i>";
        }
        else if (left == "FRINGE")
        {
            str += "<i>[Fringe Culture]  </i>";
        }
        if (heroClassMustBe != CharacterClass.ClassName.Null)
        {
            str = str + "<i>[" + heroClassMustBe + "]  </i>";
        }
        str += "</color>";
        affixText = str;
    }

    protected override void DrawChildGizmos()
    {
        base.DrawChildGizmos();
        // In addition to the base connections, draws a link to every response target and every
        // class-response target.
        for (int i = 0; i < heroOptions.Length; i++)
        {
            EventOption_Hero.HeroResponse heroResponse = heroOptions[i];
            if (heroResponse != null)
            {
                if (heroResponse.option)
                {
                    this.DrawConnection(heroResponse.option);
                }
                for (int j = 0; j < heroResponse.ClassResponses.Length; j++)
                {
                    EventOption_Hero.ClassResponse classResponse = heroResponse.ClassResponses[j];
                    if (classResponse != null && classResponse.option)
                    {
                        this.DrawConnection(classResponse.option);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Serialized, priority-ordered list of responses scanned by Validate.
    /// </summary>
    [SerializeField]
    private HeroResponse[] heroOptions;

    [Serializable]
    private class HeroResponse
    {
        /// <summary>
        /// An empty needsTag matches any hero.
        /// </summary>
        public string needsTag = string.Empty;
        public string response = string.Empty;
        public EventClass option;
        public EventOption_Hero.ClassResponse[] ClassResponses;
    }

    [Serializable]
    private class ClassResponse
    {
        public CharacterClass.ClassName needsClass;
        public string response = string.Empty;
        public EventClass option;
    }
}

/*
 * Serializable record of one character's look, voice and scale, plus a runtime link to its spawned
 * model. setGameObject must run before any method that touches the model or animator; it applies
 * colors, then the animator and mood clip, then asset visibility, then scale. The model and
 * Animator links are left out of serialization and must be rebound after loading. The color
 * setters only store values, so the model changes only when setMFaceColor runs again.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]

public class CharectorObj
{

    public string name;

    public string mood;
    public SerializableColor faceColor;
    public SerializableColor TopclothColor;
    public SerializableColor clothColor;
    public SerializableColor hairColor;

    public float voiceVal;

    public float scale;

    /// <summary>
    /// Entry i shows or hides child i of CharectorAssets. The list starts empty, so a new character
    /// toggles no assets.
    /// </summary>
    public List<bool> assetsList = new List<bool>();

    [System.NonSerialized]
    private GameObject gameObject;

    [System.NonSerialized]
    private Animator animator;

    /// <summary>
    /// Wraps each Color in a SerializableColor so the record can be saved; assetsList stays empty.
    /// </summary>
    public CharectorObj(string name, float voiceVal, string mood, Color faceColor, Color clothColor, Color TopclothColor, Color hairColor, float scale)
    {

        this.name = name;
        this.voiceVal = voiceVal;
        this.mood = mood;
        this.faceColor = new SerializableColor(faceColor);
        this.clothColor = new SerializableColor(clothColor);
        this.TopclothColor = new SerializableColor(TopclothColor);
        this.hairColor = new SerializableColor(hairColor);
        this.scale = scale;

    }

    public void setGameObject(GameObject gameObject)
    {
        this.gameObject = gameObject;
        setMFaceColor();
        setAnimator();
        setupAssets();
        setPersonScale();
    }

    public void setPersonScale()
    {
        gameObject.transform.localScale = new Vector3(scale, scale, scale);
    }

    public void setupAssets()
    {
        for (int i = 0; i < assetsList.Count; i++)
        {
            setAssets(assetsList[i], i);
        }
    }

    public void setAssets(bool act, int pos)
    {
        // pos must index both assetsList and a child of CharectorAssets.
        GameObject _assets = gameObject.transform.Find("CharecoterBody/CharectorAssets").gameObject;
        GameObject _asset = _assets.transform.GetChild(pos).gameObject;
        _asset.SetActive(act);
        assetsList[pos] = act;
    }

    /// <summary>
    /// Face color fills material slot 0 of the head, chest and hands. Top cloth fills slot 1 of the
    /// hands and chest. Cloth fills slot 1 of both legs and slot 2 of the chest, and hair color
    /// fills slot 0 of the hair. Reading Renderer.materials gives this renderer its own material
    /// copies, so other characters keep their colors.
    /// </summary>
    public void setMFaceColor()
    {
        Renderer _headR = gameObject.transform.Find("CharecoterBody/Armature/Bone/Bone.001/Head").gameObject.GetComponent<Renderer>();
        Renderer _itemR = gameObject.transform.Find("CharecoterBody/Armature/Bone/Chest").gameObject.GetComponent<Renderer>();
        Renderer _handR = gameObject.transform.Find("CharecoterBody/Right Hand").gameObject.GetComponent<Renderer>();
        Renderer _handL = gameObject.transform.Find("CharecoterBody/Left Hand").gameObject.GetComponent<Renderer>();
        _headR.materials[0].SetColor("_Color", faceColor.GetColor());
        _itemR.materials[0].SetColor("_Color", faceColor.GetColor());
        _handR.materials[0].SetColor("_Color", faceColor.GetColor());
        _handL.materials[0].SetColor("_Color", faceColor.GetColor());

        _handR.materials[1].SetColor("_Color", TopclothColor.GetColor());
        _handL.materials[1].SetColor("_Color", TopclothColor.GetColor());
        _itemR.materials[1].SetColor("_Color", TopclothColor.GetColor());

        Renderer _LL = gameObject.transform.Find("CharecoterBody/Armature/Bone.004/Left Leg").gameObject.GetComponent<Renderer>();
        Renderer _RL = gameObject.transform.Find("CharecoterBody/Armature/Bone.007/Right Leg").gameObject.GetComponent<Renderer>();

        _LL.materials[1].SetColor("_Color", clothColor.GetColor());
        _RL.materials[1].SetColor("_Color", clothColor.GetColor());
        _itemR.materials[2].SetColor("_Color", clothColor.GetColor());

        Renderer _hairR = gameObject.transform.Find("CharecoterBody/Armature/Bone/Bone.001/Head/hair").gameObject.GetComponent<Renderer>();
        _hairR.materials[0].SetColor("_Color", hairColor.GetColor());

    }


    public void setAnimator()
    {
        animator = gameObject.GetComponent<Animator>();
        // Plays every clip at 1.5 times normal speed.
        animator.speed = 1.5f;
        setMood(mood);
    }

    public Animator getAnimator()
    {
        return animator;
    }

    public void animatorSpeak()
    {
        // The clip name is the mood code plus "Speak", so mood "sd" plays "sdSpeak".
        animator.Play(mood + "Speak");
    }

    public void RandomAnim(string animName)
    {
        // Plays on Animator layer 1 rather than the base layer.
        animator.Play(animName, 1);
    }

    public void Play(string md)
    {
        animator.Play(md);
    }

    public GameObject getGameObject()
    {
        return gameObject;
    }

    public string getName()
    {
        return name;
    }
    public string getMood()
    {
        return mood;
    }
    public float getVoiceVal()
    {
        return voiceVal;
    }
    public float getScaleVal()
    {
        return scale;
    }
    public Color getFaceColor()
    {
        return faceColor.GetColor();
    }
    public Color getClothColor()
    {
        return clothColor.GetColor();
    }

    public Color getTopClothColor()
    {
        return TopclothColor.GetColor();
    }

    public void setMood(string mood)
    {
        this.mood = mood;

        // Codes "s", "sm" and "sd" play Idle, Smile and Sad; any other code is stored but plays
        // nothing.
        if (mood == "s")
        {
            Play("Idle");
        }
        else if (mood == "sm")
        {
            Play("Smile");
        }
        else if (mood == "sd")
        {
            Play("Sad");
        }
    }

    public void setName(string name)
    {
        this.name = name;
    }


    public void setFaceColor(Color faceColor)
    {
        this.faceColor = new SerializableColor(faceColor);

    }
    public void setClothColor(Color clothColor)
    {
        this.clothColor = new SerializableColor(clothColor);
    }

    public void setHairColor(Color hairColor)
    {
        this.hairColor = new SerializableColor(hairColor);
    }

    public void setTopClothColor(Color TopclothColor)
    {
        this.TopclothColor = new SerializableColor(TopclothColor);
    }

    public void setVoiceVal(float voiceVal)
    {
        this.voiceVal = voiceVal;
    }

    /// <summary>
    /// Unlike the color setters, this applies at once, so the model must already be bound.
    /// </summary>
    public void setScaleVal(float scale)
    {
        this.scale = scale;
        gameObject.transform.localScale = new Vector3(scale, scale, scale);
    }
}

/*
 * Dresses an avatar built from Image layers, each keyed by a short category code: single layers
 * live in singleParts and left/right layers in pairsParts, both built in Awake. Every sprite
 * change goes through GetSpriteBy, which asks DressupModel for the sprite and can record the
 * choice as equipped. ChangeOutfit and ChangeSinglePart enforce clothing rules: a dress excludes
 * inner and bottom, inner and bottom fall back to defaults, and back hair excludes tail hair.
 * ChangeOverallOutfit clears everything and then applies a whole outfit map whose paired entries
 * use keys like category_side.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AvatarController : MonoBehaviour
{
    /// <summary>
    /// Maps codes such as dr, in and bo to one Image each. It is filled in Awake and is null before
    /// that.
    /// </summary>
    public Dictionary<string, Image> singleParts { get; private set; }
    /// <summary>
    /// Maps codes to the left and right Images of a pair; a numeric side indexes into the set in
    /// its enumeration order.
    /// </summary>
    public Dictionary<string, HashSet<Image>> pairsParts { get; private set; }
    [SerializeField] private Image frontHair;
    [SerializeField] private Image backHair;
    [SerializeField] private Image inner;
    [SerializeField] private Image bottom;
    [SerializeField] private Image dress;
    [SerializeField] private Image hat;
    [SerializeField] private Image glasses;
    [SerializeField] private Image leftEye;
    [SerializeField] private Image rightEye;
    [SerializeField] private Image leftHand;
    [SerializeField] private Image rightHand;
    [SerializeField] private Image mouth;
    [SerializeField] private Image leftSock;
    [SerializeField] private Image rightSock;
    [SerializeField] private Image leftShoe;
    [SerializeField] private Image rightShoe;
    [SerializeField] private Image leftCheek;
    [SerializeField] private Image rightCheek;
    [SerializeField] private Image leftEarring;
    [SerializeField] private Image rightEarring;
    [SerializeField] private Image neck;
    [SerializeField] private Image faceCover;
    [SerializeField] private Image top;
    [SerializeField] private Image leftWing;
    [SerializeField] private Image rightWing;
    [SerializeField] private Image leftMidHair;
    [SerializeField] private Image rightMidHair;
    [SerializeField] private Image leftTailHair;
    [SerializeField] private Image rightTailHair;
    [SerializeField] private Image leftEyebrow;
    [SerializeField] private Image rightEyebrow;
    [SerializeField] private Image leftHorn;
    [SerializeField] private Image rightHorn;
    [SerializeField] private Image leftHairRibbon;
    [SerializeField] private Image rightHairRibbon;
    [SerializeField] private Image facePaint;
    [SerializeField] private Image bodyAcc;
    [SerializeField] private Image skin;
    [SerializeField] private Image tail;

    /// <summary>
    /// Sprite names that are put back when the bottom or inner is removed, or needed next to the
    /// other piece. BasicSetup sets them; they stay empty until then.
    /// </summary>
    string defaultBottom = "";
    string defaultInner = "";
    
    /// <summary>
    /// Clears every listed layer to no sprite without recording equip status. Skin is not in the
    /// set and keeps its sprite. leftEye and rightEye are listed twice, but the set holds each only
    /// once.
    /// </summary>
    public void TakeOffAll() {
        var images = new HashSet<Image> {
            frontHair, backHair, dress, inner, bottom, hat, glasses, leftCheek, rightCheek, leftEye, rightEye, 
            leftHand, rightHand, tail, mouth, leftSock, rightSock, leftShoe, rightShoe, leftEye, rightEye, leftEarring,
            rightEarring, neck, faceCover, top, leftWing, rightWing, leftMidHair, rightMidHair, bodyAcc, leftTailHair, 
            rightTailHair, leftEyebrow, rightEyebrow, leftHorn, rightHorn, leftHairRibbon, rightHairRibbon, facePaint
        };
        
        foreach(var image in images) {
            image.ChangeSprite(null);
        }
    }

    /// <summary>
    /// A side equal to PairMode.Both puts the sprite on every image of the pair and calls
    /// GetSpriteBy once per image. Any other value picks one image by its index in the set's order,
    /// so side has to be a valid index.
    /// </summary>
    public void ChangePairsPart(string category, string spriteName, int side, bool isUpdateEquip = true) {
        if (side == (int)PairMode.Both) {
            foreach(var image in pairsParts[category]) {
                Sprite newSprite = GetSpriteBy(spriteName, category, isUpdateEquip);
                image.ChangeSprite(newSprite);
            }
        }
        else {
            var listParts = pairsParts[category].ToList();
            Sprite newSprite = GetSpriteBy(spriteName, category, isUpdateEquip);
            listParts[side].ChangeSprite(newSprite);
        }
    }
    
    /// <summary>
    /// A side of -1 selects a single layer; any other value is passed on as a pair side.
    /// </summary>
    public void ChangeOutfit(string category, string spriteName, int side) {
        if (side == -1) {
            ChangeSinglePart(category, spriteName);
        }
        else {
            ChangePairsPart(category, spriteName, side);
        }
        // Tail hair and back hair exclude each other: setting th clears bh here, and
        // ChangeSinglePart for bh clears both th images.
        if (category == "th") {
            singleParts["bh"].ChangeSprite(GetSpriteBy(null, "bh"));
        }
    }

    public void ChangeSinglePart(string category, string spriteName) {
        // An empty name means take off. HandleTakeOff covers dr, in and bo and returns true; other
        // categories fall through and get an empty sprite below.
        if (string.IsNullOrEmpty(spriteName) && HandleTakeOff(category)) { return; }
        // Inner or bottom replace the dress, and whichever of the two is empty gets its default;
        // for example, choosing an inner with no bottom on also puts on defaultBottom.
        if (category == "in" || category == "bo") {
            singleParts["dr"].ChangeSprite(GetSpriteBy(null, "dr"));
            if (category == "in" && singleParts["bo"].sprite == null) {
                singleParts["bo"].ChangeSprite(GetSpriteBy(defaultBottom, "bo"));
            }
            if (category == "bo" && singleParts["in"].sprite == null) {
                singleParts["in"].ChangeSprite(GetSpriteBy(defaultInner, "in"));
            }
        }

        // Putting on a dress removes both the inner and the bottom.
        if (category == "dr") {
            singleParts["in"].ChangeSprite(GetSpriteBy(null, "in"));
            singleParts["bo"].ChangeSprite(GetSpriteBy(null, "bo"));
        }

        if (category == "bh") {
            ChangePairsPart("th", null, (int)PairMode.Both);
        }

        singleParts[category].ChangeSprite(GetSpriteBy(spriteName, category));
    }

    /// <summary>
    /// Removing dr, in or bo puts defaults back for the removed inner or bottom, so those layers
    /// are not left empty. Returns false for any other category so the caller continues.
    /// </summary>
    private bool HandleTakeOff(string category) {
        if (category == "dr") {
            singleParts["in"].ChangeSprite(GetSpriteBy(defaultInner, "in"));
            singleParts["bo"].ChangeSprite(GetSpriteBy(defaultBottom, "bo"));
            singleParts["dr"].ChangeSprite(GetSpriteBy(null, "dr"));
            return true;
        }
        
        if (category == "in") {
            singleParts["in"].ChangeSprite(GetSpriteBy(defaultInner, "in"));
            return true;
        }

        if (category == "bo") {
            singleParts["bo"].ChangeSprite(GetSpriteBy(defaultBottom, "bo"));
            return true;
        }
        return false;
    }

    /// <summary>
    /// Builds both lookup tables from the serialized Images and tells DressupModel which codes are
    /// paired; this has to happen before any outfit change.
    /// </summary>
    private void Awake() {
        singleParts = new Dictionary<string, Image> {
            {"fh", frontHair},{"fa", faceCover},{"mo", mouth},{"dr", dress},
            {"ha", hat},{"bo", bottom},{"to", top},{"in", inner},{"gs", glasses},{"ne", neck},
            {"bh", backHair}, {"ba", bodyAcc}, {"fp", facePaint}, {"sk", skin}, {"ta", tail}
        };

        pairsParts = new Dictionary<string, HashSet<Image>> {
            {"gl", new HashSet<Image>{leftHand, rightHand}},
            {"ey", new HashSet<Image>{leftEye, rightEye}},
            {"ea", new HashSet<Image>{leftEarring, rightEarring}},
            {"so", new HashSet<Image>{leftSock, rightSock}},
            {"sh", new HashSet<Image>{leftShoe, rightShoe}},
            {"ch", new HashSet<Image>{leftCheek, rightCheek}},
            {"wi", new HashSet<Image>{leftWing, rightWing}},
            {"mh", new HashSet<Image>{leftMidHair, rightMidHair}},
            {"th", new HashSet<Image>{leftTailHair, rightTailHair}},
            {"eb", new HashSet<Image>{leftEyebrow, rightEyebrow}},
            {"hr", new HashSet<Image>{leftHairRibbon, rightHairRibbon}},
            {"ho", new HashSet<Image>{leftHorn, rightHorn}}
        };
        DressupModel.Instance.SetPairedCategories(pairsParts.Keys.ToList());
    }

    /// <summary>
    /// Stores the initial outfit's in and bo as take-off defaults before applying it, so later
    /// removals restore them.
    /// </summary>
    public void BasicSetup() {
        var outfit = DressupModel.Instance.InitialOutfit;
        defaultInner = outfit["in"];
        defaultBottom = outfit["bo"];
        ChangeOverallOutfit(outfit);
    }

    /*
    Inner Category Name : "in"
    Dress Category Name : "dr"
    Bottom Category Name : "bo"
    */

    public void ChangeOverallOutfit(Dictionary<string, string> outfit, bool isUpdateEquip = true) {
        // An empty map resets the avatar to the initial outfit.
        if (outfit.Count == 0) {
            outfit = DressupModel.Instance.InitialOutfit;
        }
        // Clears all layers and the model's equipped items first, so nothing from the previous
        // outfit carries over.
        TakeOffAll();
        DressupModel.Instance.EmptyCurrentEquippedItems();

        foreach (KeyValuePair<string, string> kv in outfit)
        {
            string category = kv.Key;
            string spriteName = kv.Value;
            // Single layers are set directly, without ChangeSinglePart's dress, inner and bottom
            // rules. Keys that are neither a single code nor contain an underscore are ignored.
            if (singleParts.ContainsKey(category)) {
                singleParts[category].ChangeSprite(GetSpriteBy(spriteName, category, isUpdateEquip));
            }

            // Paired keys look like ey_1, which gives pairCategory ey and side 1.
            if (category.Contains("_")) {
                string[] parts = category.Split('_');
                string pairCategory = parts[0];
                int side = (int)PairMode.Both;
                // TryParse always overwrites side, so a suffix that is not a number leaves it at 0
                // rather than Both.
                int.TryParse(parts[1], out side);
                DressupModel.Instance.UpdateCurrentPairMode(pairCategory, side);
                ChangePairsPart(pairCategory, spriteName, side, isUpdateEquip); 
            }
        }
    }

    /// <summary>
    /// A null or empty name is stored as empty in the equip status, but the raw name is passed to
    /// the model's sprite lookup.
    /// </summary>
    private Sprite GetSpriteBy(string spriteName, string category, bool isUpdateEquip = true) {
        var model = DressupModel.Instance;
        string safeSpriteName = string.IsNullOrEmpty(spriteName) ? "" : spriteName;
        if (isUpdateEquip) {
            model.UpdateEquipStatus(category, safeSpriteName);
        }
        return model.GetSpriteBy(spriteName);
    }
}

/*
 * Shows a zoomed booster pack. Assigning BoosterProduct swaps the renderer material to match the
 * product's alliance string. Start then writes the rare, uncommon and common counts with
 * translated labels, and adds an elite-chance line when its numerator is above zero. Textures for
 * all three alliance materials are loaded in Start before the base class starts.
 */
using UnityEngine;
using GarbeRio.Extraordinaries.Server;

public class IfZoomedBooster : IfZoomedObject
{
    private BoosterProduct boosterProduct;
    public SpriteText txtContents;
    public Material primalMat;
    public Material dominionMat;
    public Material netherMat;

    protected override void Start()
    {
        // If BoosterProduct has not been set by the time Start runs, the contents text is left as
        // it is.
        if (boosterProduct != null)
        {
            txtContents.Text = boosterProduct.rare + " "+ Translations.GetString(1115) + "\n" 
                + boosterProduct.uncommon + " " + Translations.GetString(1116) + "\n" 
                + boosterProduct.common + " " + Translations.GetString(1117) + "";

            if (boosterProduct.eliteChanceNumerator > 0)
            {
                // The translated string is used as a format: the numerator fills the first
                // placeholder and the denominator the second.
                txtContents.Text += string.Format(Translations.GetString(1306),
                    boosterProduct.eliteChanceNumerator, boosterProduct.eliteChanceDenominator);
            }

        }

        TextureManager tm = TextureManager.Instance;
        tm.LoadTextureForMaterial(primalMat);
        tm.LoadTextureForMaterial(dominionMat);
        tm.LoadTextureForMaterial(netherMat);

        base.Start();
    }
        
    public BoosterProduct BoosterProduct {
        get { return boosterProduct; }
        set { 
            boosterProduct = value;
            // An alliance matching none of the three names leaves the current material in place.
            if (boosterProduct.alliance == "primal")
            {
                renderer.material = primalMat;
            }
            else if (boosterProduct.alliance == "dominion")
            {
                renderer.material = dominionMat;
            }
            else if (boosterProduct.alliance == "nether")
            {
                renderer.material = netherMat;
            }
        }
    }
}

using UnityEngine;
using GarbeRio.GameEngine;

public class MatchIntroPlayerInfo : MonoBehaviour {

    private GameObject goHeroCard = null;       // hero card from prefab

    private Transform imageParent;
    private SpriteText txtHeroName;
    private SpriteText txtPlayerName;
    private SpriteText txtPlayerRating;

    /// <summary>
    /// Lookups happen in Awake, which runs during Instantiate, so Initialize can be called right
    /// after instantiating the prefab.
    /// </summary>
    void Awake() {
        // get references
        imageParent = transform.FindChild("Hero image");
        txtHeroName = transform.FindChild("Hero name").GetComponent<SpriteText>();
        txtPlayerName = transform.FindChild("Player name").GetComponent<SpriteText>();
        txtPlayerRating = transform.FindChild("Player rating").GetComponent<SpriteText>();

        // done
    }

    public void Initialize(int heroCardId, string name, int rating) {
        // Get hero card
        Card card = CardManager.GetCopyOfCard(heroCardId);

        // Set hero card's name
        txtHeroName.Text = Translations.GetString(card.NameKey).ToUpper();

        // create the card from prefab
        goHeroCard = CardToPrefab.getPrefabFor(card, false, false, false, false);

        // change parent
        goHeroCard.transform.parent = imageParent;

        // set position
        goHeroCard.transform.localPosition = Vector3.zero;

        // set player name
        txtPlayerName.Text = name.ToUpper();

        // set rating
        if (SinglePlayerGame.gameStarted) {
            // In single player a translated format string takes the rating; otherwise a translated
            // label is followed by a space and the rating.
            txtPlayerRating.Text = string.Format(Translations.GetString(1381), rating.ToString()); // &1 rating
        } else {
            txtPlayerRating.Text = Translations.GetString(1141) + " " + rating.ToString(); // Rating:
        }

        // done
    }
}

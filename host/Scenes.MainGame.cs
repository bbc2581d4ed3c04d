// The MainGame scene: the board, the hands, the bars and the menus of a match (see Scenes.cs for the line format).
namespace Extraordinaries.Host
{
	public static partial class Scenes
	{
		// A property, so that it is there whatever the order in which the partial class's fields start.
		static string[] mainGame { get { return new[] {
				"MainGameUIController#MainGameUIController: MainGameUIController", "GridTest: GridTest", "HandTouchManager: HandTouchManager",
				"DiscardTouchManager: DiscardTouchManager", "MessageBar#MainGameNotifier: MessageBar", "BarMessage#MainGameBarNotifier: MessageBar",
				"ZoomedCardView: ZoomedCardView", "GameOverScreen: IfGameOverScreen", "MenuHandler: MenuHandler", "MenuHandler/MatchIntroView: MatchIntroView",
				"MenuHandler/TimeOutView: TimeOutView", "TutorialDelayHelper: TutorialDelayHelper"
		}; } }
	}
}

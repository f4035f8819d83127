// The social parts of the scene: the result screen's social panel (login button, the four friend cells, the mailbox
// button with its badge), the mailbox's rows, a friend's card, the friends' pictures on the ground, and the superball
// button on the HUD.
using UnityEngine;

public static partial class SceneBuilder
{
	static void BuildSocial()
	{
		// The social panel (SocialPanel) on the result pot: the login button; after the sign-in, the friends' cells
		// "1".."4" (FacebookFriendUI; no collider: RefreshFriendUI does not give a cell the user data that a press opens the card
		// with) and the functions: the mailbox button with the message badge (ServerMessageManager).
		const string panel = "UIRoot/Result/BG/Pot/SocialPanel";
		var social = Get<SocialPanel>(panel);
		Button(panel + "/Login", social, "OnLoginButtonPressed");
		Get<UI2DSprite>(panel + "/Login/Sprite").sprite2D = social.loginButtonNormalSprite;
		for (int i = 1; i <= 4; i++)
		{
			string cell = panel + "/Friends/" + i;
			Label(cell + "/Rank");
			Label(cell + "/Score");
			Label(cell + "/UserName");
			Add<UITexture>(cell + "/Pic");
			Add<FacebookFriendUI>(cell);
		}
		social.friendUI.SetActive(false);
		Button(panel + "/Functions/MailBox", social, "OpenMessageBox");
		var badge = Label(panel + "/Functions/MailBox/Badge");
		Get<ServerMessageManager>("ServerMessageManager").messageCountLabel = badge.gameObject;
		badge.gameObject.SetActive(false);
		social.functionsUI.SetActive(false);

		// The friends' pictures on the ground (FacebookLeaderBoardFriendUI) lie at the ground's height in world space, and it
		// places the player's own picture with NGUI's root scale (2 / the screen's height) in its sums: the stand-in's root is
		// unscaled, so their holder carries that scale.
		Obj("UIRoot/FacebookFriends").transform.localScale = Vector3.one * (2f / Screen.height);

		// A friend's picture at their depth on the ground: the picture in its frame and the name.
		Prefab("GUI/FacebookFriend_Earth", p =>
		{
			Add<UITexture>(p, "Pic");
			Add<UITexture>(p, "Pic/Frame");
			Label(p, "UserName");
			p.AddComponent<BoxCollider>();
			p.AddComponent<FacebookFriendUI>();
		});

		// A mailbox row (MailItemController): the sender's picture (its loader, and the button that opens their card),
		// name, description, and the action button.
		Prefab("GUI/MailItem", p =>
		{
			var row = p.AddComponent<MailItemController>();
			row.profilePic = Add<UITexture>(p, "Profile/Pic");
			row.picLoader = Add<FacebookFriendUI>(p, "Profile");
			Add<BoxCollider>(p, "Profile/Pic");
			Add<ProfilePicButton>(p, "Profile/Pic").controller = row;
			row.userNameLabel = Label(p, "UserName");
			row.descriptionLabel = Label(p, "Description");
			row.buttonSprite = Add<UI2DSprite>(p, "Action");
			row.buttonNormalSprite = Blank("Mail_Action", 120, 60);
			row.buttonPressedSprite = Blank("Mail_ActionDone", 120, 60);
			row.buttonSprite.sprite2D = row.buttonNormalSprite;
			row.actionLabel = Label(p, "Action/Label");
			Button(Obj(p, "Action"), row, "actionButtonPressed");
		});
		Button("UIRoot/Camera/MailBox/Pivot/Close", Get<MailBoxController>("UIRoot/Camera/MailBox"), "ClearAndClose");

		// A friend's card (FacebookUserInfoDetailPanel) under its BG: name, picture, title, length, and the gift, poke and
		// close buttons.
		const string card = "UIRoot/Camera/FacebookUserInfo";
		var info = Get<FacebookUserInfoDetailPanel>(card);
		info.userNameLabel = Label(card + "/BG/UserName");
		info.userPic = Add<UITexture>(card + "/BG/Pic");
		info.collectionTitleLabel = Label(card + "/BG/Title");
		info.lengthRecordLabel = Label(card + "/BG/Length");
		info.normalGiftSprite = Blank("Card_Gift", 120, 60);
		info.normalPokeSprite = Blank("Card_Poke", 120, 60);
		info.disabledSprite = Blank("Card_Disabled", 120, 60);
		info.GiftButtonSprite = Add<UI2DSprite>(card + "/BG/Gift");
		info.GiftButtonSprite.sprite2D = info.normalGiftSprite;
		Button(card + "/BG/Gift", info, "GiveGift");
		info.PokeButtonSprite = Add<UI2DSprite>(card + "/BG/Poke");
		info.PokeButtonSprite.sprite2D = info.normalPokeSprite;
		Button(card + "/BG/Poke", info, "Poke");
		Button(card + "/BG/Close", info, "Hide");

		// The superball button on the HUD.
		Button("UIRoot/Camera/HUD/Superball", Get<SuperballController>("UIRoot/Camera/HUD/Superball"), "TryUseSuperball");
	}
}

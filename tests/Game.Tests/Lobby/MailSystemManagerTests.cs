using System.Collections.Generic;
using ClientNetwork;
using UnityEngine;
using Xunit;

// The mailbox as the lobby runs it: the server pushes the list at login, the mail page asks for it
// again and shows it in its six rows, and a row's receive button claims that one mail.
[Collection("Engine")]
public class MailSystemManagerTests
{
	const long FirstMail = 9001;
	const long SecondMail = 9002;

	static PacketSend MailList(int id, uint now)
	{
		PacketSend packet = new PacketSend((ushort)id);
		short ok = 1;
		ushort count = 2;
		packet.Add(ref ok);
		packet.Add(ref now);
		packet.Add(ref count);
		foreach (long key in new[] { FirstMail, SecondMail })
		{
			long uid = key;
			byte mailType = (byte)TypeMAIL.MAIL.ATTENDANCE;
			byte category = (byte)TypeREWARDTYPE.REWARD_TYPE.BATTLE_COIN;
			ushort itemType = 0;
			uint itemCount = (uint)(key - 9000) * 100;
			uint expire = now + 86400 * 7;
			packet.Add(ref uid);
			packet.Add(ref mailType);
			packet.Add(ref category);
			packet.Add(ref itemType);
			packet.Add(ref itemCount);
			packet.Add(ref expire);
		}
		return packet;
	}

	[Fact]
	public void SingleReceiptRemovesThatMailFromThePage()
	{
		using (LobbyPeer server = new LobbyPeer())
		{
			MailSystemManager mailSystem = ISingletonDontDestroy<MailSystemManager>.Instance;
			List<MailSystemManager.Mail> held = new List<MailSystemManager.Mail>();

			// Pushed after login.
			server.Send(MailList((int)EN_NETWORK.ACK.MAIL_LIST, 1000000));
			server.Pump(() => { held.Clear(); mailSystem.GetMailList(ref held); return held.Count == 2; });

			// The mail page: its six rows are in the scene.
			MailManager mailPage = LobbyPeer.Page<MailManager>("MailPage", false);
			mailPage._MyScrollView.gameObject.AddComponent<UIPanel>();
			mailPage.MyMailListObject = new GameObject[6];
			for (int i = 0; i < 6; i++)
			{
				GameObject row = new GameObject("MailRow" + i);
				row.transform.parent = mailPage.transform;
				row.AddComponent<MailItemController>();
				mailPage.MyMailListObject[i] = row;
			}
			mailPage.gameObject.SetActive(true);

			Assert.Equal(49, server.Read(49).id);
			server.Send(MailList(50, 1000000));
			server.Pump(() => mailPage._receivedMailCountText.text == "2");
			Assert.Equal(FirstMail, mailPage.MyMailListObject[0].GetComponent<MailItemController>()._MailUniqueKey);

			// The first row's receive button.
			mailPage.MyMailListObject[0].GetComponent<MailItemController>().OnClick_ReceiveThisItem();
			PacketRecv claim = server.Read(52);
			Assert.Equal(FirstMail, claim.parse<long>());

			PacketSend received = new PacketSend(53);
			short ok = 1;
			long key = FirstMail;
			received.Add(ref ok);
			received.Add(ref key);
			server.Send(received);
			server.Pump(() => mailPage._receivedMailCountText.text == "1");

			Assert.Equal(SecondMail, mailPage.MyMailListObject[0].GetComponent<MailItemController>()._MailUniqueKey);
			Assert.False(mailPage.MyMailListObject[1].activeSelf);
			held.Clear();
			mailSystem.GetMailList(ref held);
			Assert.Single(held);
			Assert.Equal(SecondMail, held[0].mail_UID);
		}
	}
}

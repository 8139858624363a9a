/*
 * Fills one arena favorite-hero row with its rank, name, title, icon, class mark, win-loss record
 * and win percentage. It also shows the hero's star rank, taken from the player's acquired unit
 * list.
 */
using UnityEngine;

public class ArenaFavoriteHeroSlot : MonoBehaviour
{
    public UILabel nameLabel;    
    public UILabel nicknameLabel;
    public UITexture faceTexture;    
    public UISprite classMark;
	public UILabel rankLabel;
	public UILabel winLoseLabel;
	public UILabel percentageLabel;

    protected int level;
    protected int starRank;
    public UISprite[] heroStarRank = new UISprite[6];

    protected int id = -1;

	public UISprite emptySprite;

	public void SetEmpty(bool _empty)
	{
		emptySprite.gameObject.SetActive(_empty);
	}

	/// <summary>
	/// Name and title are written only for a nonzero hero ID, while the icon, class mark, record
	/// and rate are written either way.
	/// </summary>
	public void Set(int _grade, int _heroID, int _win, int _lose, float _winsRate)
	{
		SetEmpty(false);

		rankLabel.text = _grade.ToString() + Localization.Get("Ranking2");

		if (_heroID != 0)
		{
			string name = ClientTableDataBaseDefine.Hero.GetStringColumn(_heroID, FieldHero.FIELD.NAME, false);

			nameLabel.text = Localization.Get(name);

			ClientGameDefine.GetUnitTitle(_heroID, name, nicknameLabel);
		}

		ClientGameDefine.GetHeroIcon(_heroID, faceTexture);

		ClientGameDefine.GetUnitClassSprite(_heroID, classMark);

		winLoseLabel.text = string.Format(Localization.Get("BattleRecord"), _win.ToString(), _lose.ToString());

		percentageLabel.text = string.Format("{0:F0}%", _winsRate);

		ServerStat serverStat = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(_heroID);
        // With no server stat for the hero, the method stops here and the star sprites keep their
        // previous state.
        if (serverStat == null)
        {
            return;
        }

		// Star sprite i shows while i is below starRank, so a starRank of 4 shows the first four
		// of six.
		for (int starRankIter = 0; starRankIter < heroStarRank.Length; starRankIter++)
		{
			if (serverStat.starRank > starRankIter)
			{
				heroStarRank[starRankIter].gameObject.SetActive(true);
			}
			else
			{
				heroStarRank[starRankIter].gameObject.SetActive(false);
			}
		}

	}
}

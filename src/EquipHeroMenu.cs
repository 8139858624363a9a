/*
 * Drives two pop-out menus and the pages opened from them. The equip and hero buttons toggle their
 * menus so that at most one is open, and closeCollider is active exactly while one is open.
 * Clicking closeCollider closes both menus. Each page action starts OpenPageWithBlur, which blurs
 * the owner page's background and passes that texture to the target page.
 */
using UnityEngine;
using System.Collections;

public class EquipHeroMenu : MonoBehaviour {
    public BasePage ownerPage;

	public GameObject equipMenu;
	public GameObject heroMenu;

	public GameObject closeCollider; // cannot use "collider"

	public GameObject equipCombinePage;
	public GameObject equipManagingPage; // equipChangePage
	public GameObject equipSellPage;
	public GameObject heroInfoPage; 
	public GameObject heroEvolutionPage;
	public GameObject skillUpgradePage; 

    public IEnumerator OpenPageWithBlur(GameObject obj, string className)
    {
		// GetComponent by type name returns null when the object has no such component, and the
		// as-cast gives null when it is not a BasePage; in either case the coroutine ends and
		// nothing opens.
		BasePage page = obj.GetComponent(className) as BasePage;
		if (page == null)
			yield break;
		Texture tex = BackgroundBlur.Instance.CreateBlurImage(ownerPage.GetBlurDepth(), null);

		// The blur texture is made first, and the page opens only after the current frame has
		// finished rendering.
		yield return new WaitForEndOfFrame();
		page.OnOpenPage(tex);
	}

	void OnEnable()
	{
		closeCollider.SetActive (false);
	}
	
	public void OnClickCloseColiider()
	{
		equipMenu.SetActive (false);
		heroMenu.SetActive (false);
		closeCollider.SetActive (false);
	}

	public void OnClickEquipButton()
	{
		// Opening one menu always closes the other, so the collider follows the state of whichever
		// menu this handler just toggled.
		equipMenu.SetActive (!equipMenu.activeSelf);
		heroMenu.SetActive (false);

		closeCollider.SetActive (equipMenu.activeSelf);
	}
	
	public void OnClickHeroButton()
	{
		heroMenu.SetActive (!heroMenu.activeSelf);
		equipMenu.SetActive (false);

		closeCollider.SetActive (heroMenu.activeSelf);
	}
	
	public void EquipCombine()
	{
		StartCoroutine (OpenPageWithBlur (equipCombinePage, "ItemCombineListPage"));
	}
	
	public void EquipManaging()
	{
		StartCoroutine( OpenPageWithBlur(equipManagingPage, "HeroListPage"));
	}
	
	public void EquipSell()
	{
		StartCoroutine (OpenPageWithBlur (equipSellPage, "EquipSalePage"));
	}

	public void SkillUpgrade()
	{
		StartCoroutine (OpenPageWithBlur (skillUpgradePage, "HeroSkillEnchantPage"));
	}
	
	public void HeroEvolution()
	{
        HeroEvolvePage evolve = heroEvolutionPage.GetComponent<HeroEvolvePage>();

		if (evolve == null)
            return;
		// Runs before the coroutine starts, so it takes effect before the page's OnOpenPage is
		// called.
		evolve.PreRegisteHero (1);

        StartCoroutine(OpenPageWithBlur(heroEvolutionPage, "HeroEvolvePage"));
	}
	
	public void HeroInfo()
	{
		StartCoroutine (OpenPageWithBlur (heroInfoPage, "HeroDetailPage"));
	}
}

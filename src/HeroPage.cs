/*
 * Hero lobby page whose buttons open sub-pages through OpenPageWithBlur from RevertiblePage. The
 * evolve button first pre-registers on the target page.
 */
using UnityEngine;


public class HeroPage : RevertiblePage
{
		
	public override void OnOpenPage (UnityEngine.Texture blurTexture)
	{
					
		this.gameObject.SetActive( true );

	}

	protected override void OnEnable ()
	{
		base.OnEnable ();
	}
	

    public void OnClickSkillEnchantButton( GameObject openPage )
	{
		StartCoroutine( OpenPageWithBlur( openPage, "HeroSkillEnchantPage" ) );
	}
	

	/// <summary>
	/// openPage must carry a HeroEvolvePage. Without one the method returns and no page opens.
	/// PreRegisteHero(1) runs before the page transition starts.
	/// </summary>
	public void OnHeroPromotionButton( GameObject openPage )
	{
		HeroEvolvePage lobby_HeroPromotionPage = openPage.GetComponent<HeroEvolvePage>();
					
		if( lobby_HeroPromotionPage == null )
			return;
		
		lobby_HeroPromotionPage.PreRegisteHero( 1 );
		
		
		StartCoroutine( OpenPageWithBlur( openPage , "HeroEvolvePage"));
	}
}

/*
 * RevertibleButton subclass that adds nothing to its base class.
 */
using UnityEngine;

public class AdventureAssociationButton : RevertibleButton 
{

}

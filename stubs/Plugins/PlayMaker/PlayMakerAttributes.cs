// Stand-in for PlayMaker (HutongGames.PlayMaker): the attributes that label actions and their fields.
// They only carry their text; nothing reads them at run time.
using System;

namespace HutongGames.PlayMaker
{
	/// <summary>The action-browser groups the game's actions are filed under.</summary>
	public enum ActionCategory
	{
		Camera,
		Events,
		GameLogic,
		Script,
		ScriptControl
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public sealed class ActionCategoryAttribute : Attribute
	{
		readonly string category;

		public ActionCategoryAttribute(ActionCategory category) { this.category = category.ToString(); }

		public string Category { get { return category; } }
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
	public sealed class TooltipAttribute : Attribute
	{
		readonly string text;

		public TooltipAttribute(string text) { this.text = text; }

		public string Text { get { return text; } }
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
	public sealed class RequiredFieldAttribute : Attribute
	{
	}
}

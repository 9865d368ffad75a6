/*
 * Stores interaction state as variables of an OperateOption: a dictionary from sponsor name to
 * RespondDataContext, an ignore-interaction switch and an entity-list start index. A null option
 * is tolerated everywhere: setters do nothing, and getters return empty or default values. A
 * dictionary created because none was stored is returned without being written back.
 */
using Kingdee.BOS.Orm;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Interaction
{
	public static class OperateOptionExt
	{
		/// <summary>
		/// Adding a sponsor again replaces its context with a new empty one, discarding any form
		/// result it held.
		/// </summary>
		public static void AddInteractionFlag(this OperateOption option, string sponsor)
		{
			if (option != null)
			{
				Dictionary<string, RespondDataContext> interactionFlag = GetInteractionFlag(option);
				interactionFlag[sponsor] = new RespondDataContext();
				option.SetVariableValue("_InteractionDictData_", interactionFlag);
			}
		}

		/// <summary>
		/// Writes a new dictionary that combines the existing and the given flags, with given
		/// entries winning: stored {A:a1, B:b1} plus {B:b2, C:c2} becomes {A:a1, B:b2, C:c2}.
		/// </summary>
		public static void SetInteractionFlag(this OperateOption option, Dictionary<string, RespondDataContext> flags)
		{
			if (option != null)
			{
				Dictionary<string, RespondDataContext> dictionary = new Dictionary<string, RespondDataContext>();
				option.TryGetVariableValue("_InteractionDictData_", out Dictionary<string, RespondDataContext> value);
				if (value != null && value.Count > 0)
				{
					foreach (KeyValuePair<string, RespondDataContext> item in value)
					{
						dictionary[item.Key] = item.Value;
					}
				}
				if (flags != null && flags.Count > 0)
				{
					foreach (KeyValuePair<string, RespondDataContext> flagPair in flags)
					{
						dictionary[flagPair.Key] = flagPair.Value;
					}
				}
				option.SetVariableValue("_InteractionDictData_", dictionary);
			}
		}

		public static Dictionary<string, RespondDataContext> GetInteractionFlag(this OperateOption option)
		{
			if (option == null)
			{
				return new Dictionary<string, RespondDataContext>();
			}
			option.TryGetVariableValue("_InteractionDictData_", out Dictionary<string, RespondDataContext> value);
			if (value == null)
			{
				value = new Dictionary<string, RespondDataContext>();
			}
			return value;
		}

		/// <summary>
		/// An unknown sponsor yields a new empty context that is not added to the option.
		/// </summary>
		public static RespondDataContext GetInteractionFlag(this OperateOption option, string sponsor)
		{
			RespondDataContext value = null;
			GetInteractionFlag(option).TryGetValue(sponsor, out value);
			if (value == null)
			{
				value = new RespondDataContext();
			}
			return value;
		}

		/// <summary>
		/// Removes the sponsor from the dictionary GetInteractionFlag returns, without writing that
		/// dictionary back to the option.
		/// </summary>
		public static void RemoveInteractionFlag(this OperateOption option, string sponsor)
		{
			if (option != null)
			{
				Dictionary<string, RespondDataContext> interactionFlag = GetInteractionFlag(option);
				if (interactionFlag.ContainsKey(sponsor))
				{
					interactionFlag.Remove(sponsor);
				}
			}
		}

		/// <summary>
		/// Replaces the stored dictionary with a new empty one instead of clearing the existing
		/// instance.
		/// </summary>
		public static void ClearInteractionFlag(this OperateOption option)
		{
			if (option != null)
			{
				option.SetVariableValue("_InteractionDictData_", new Dictionary<string, RespondDataContext>());
			}
		}

		/// <summary>
		/// A sponsor without an entry still counts as flagged when the ignore-interaction switch is
		/// on.
		/// </summary>
		public static bool HasInteractionFlag(this OperateOption option, string sponsor)
		{
			if (option == null)
			{
				return false;
			}
			Dictionary<string, RespondDataContext> interactionFlag = GetInteractionFlag(option);
			if (!interactionFlag.ContainsKey(sponsor))
			{
				return GetIgnoreInteractionFlag(option);
			}
			return true;
		}

		public static void SetIgnoreInteractionFlag(this OperateOption option, bool bFlag)
		{
			if (option != null)
			{
				option.SetVariableValue("_IgnoreInteraction_", bFlag);
			}
		}

		public static bool GetIgnoreInteractionFlag(this OperateOption option)
		{
			if (option == null)
			{
				return false;
			}
			return option.GetVariableValue("_IgnoreInteraction_", defaultValue: false);
		}

		public static void SetEntityListStartIndex(this OperateOption option, int startIndex)
		{
			if (option != null)
			{
				option.SetVariableValue("_EntityListStartIndex_", startIndex);
			}
		}

		/// <summary>
		/// Returns 0 when option is null.
		/// </summary>
		public static int GetEntityListStartIndex(this OperateOption option)
		{
			int value = 0;
			if (option != null)
			{
				option.TryGetVariableValue("_EntityListStartIndex_", out value);
			}
			return value;
		}
	}
}

/*
 * Adds mobile list events to the list view service: loading more rows by key, start and limit, app
 * button clicks with a payload, and page activation.
 */
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Mobile
{
	public interface IMobileListViewService : IListViewService
	{
		void GetMoreData(string key, int start, int limit);
		void AppButtonClick(string key, object data);
		void OnMobilePageActive(int activeMode, object data);

	}
}

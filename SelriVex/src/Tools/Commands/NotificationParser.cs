/*
 * Maps the data dictionary of a web service notification onto a PrinozaCommand, comparing the
 * action value case-insensitively. A query action with a numeric dashboardItemId navigates to a
 * dashboard query. An index action with a numeric indexMaskId and an elementId navigates to an
 * entry. The dashboard action, unknown actions, and missing or non-numeric values all yield a
 * command with the default Action and no params.
 */
using SelriVex.WebService;

namespace SelriVex.Tools.Commands
{
    public static class NotificationParser
    {
        public static PrinozaCommand Parse(WebServiceNotification notification)
        {
            if (notification.Data.ContainsKey("action"))
            {
                var action = notification.Data["action"];
                if (action.Equals("dashboard", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return new PrinozaCommand();
                }

                if (action.Equals("query", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    if (notification.Data.ContainsKey("dashboardItemId") &&
                        long.TryParse(notification.Data["dashboardItemId"], out long dashboardId))
                    {
                        var cmd = new PrinozaCommand {Action = ACTION.NAVIGATE_QUERY };
                        // Writing the parsed number back normalises it, so "007" is stored as "7".
                        cmd.SetParam(PARAMTYPE.DASHBOARD_ITEM_ID, dashboardId.ToString());

                        return cmd;
                    }
                }
                else if (action.Equals("index", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    if (notification.Data.ContainsKey("indexMaskId") && notification.Data.ContainsKey("elementId"))
                    {
                        var maskId = notification.Data["indexMaskId"];
                        var param0 = notification.Data["elementId"];
                        
                        if (long.TryParse(maskId, out long lMaskId))
                        {
                            var cmd = new PrinozaCommand {Action = ACTION.NAVIGATE_ENTRY };
                            cmd.SetParam(PARAMTYPE.INDEX_MASK_ID, lMaskId.ToString());
                            // The element id is passed on exactly as received, without parsing.
                            cmd.SetParam(PARAMTYPE.ELEMENT_ID, param0);
                            return cmd;
                        }
                    }
                }
            }

            return new PrinozaCommand();
        }
    }
}

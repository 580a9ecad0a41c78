/*
 * Retranslates the device grid's status column by reflection: for each row it finds the Code
 * members whose value equals the row's CMD_RETURN cell and writes the CText member with the same
 * name into DEVICE_STATUS_REPORT.
 */
using System;
using System.Linq;
using System.Reflection;

namespace IP_Utility.Parameter
{
    internal static class Fu
    {
        public static void ChangeStatusLanguage()
        {
            for (var i = 0; i < CDataGridView.View.Rows.Count; i++)
            {
                var row = CDataGridView.View.Rows[i];
                var code = row.Cells["CMD_RETURN"].Value;
                var infos1 = typeof(Code).GetMembers();
                var infos2 = typeof(CText).GetMembers();
                // Equals needs the same boxed type and value to match; the name passed as target
                // is ignored for static fields.
                bool isCode(MemberInfo mi) { return code.Equals(GetMemberValue(mi, mi.Name)); }
                var infos = from mi1 in infos1.Where(isCode)
                            from mi2 in infos2.Where(mi2 => mi1.Name.Equals(mi2.Name))
                            select mi2;
                // With no match the cell is left as it was; if several Code members share the
                // value, each writes in turn and the last wins.
                foreach (var member in infos)
                    row.Cells["DEVICE_STATUS_REPORT"].Value = GetMemberValue(member, member.Name);
            }
        }

        /// <summary>
        /// Fields and non-indexed properties yield their value; other listed member kinds yield
        /// null, which a non-null code never equals.
        /// </summary>
        private static object GetMemberValue(MemberInfo member, object target)
        {
            switch (member.MemberType)
            {
                case MemberTypes.Field:
                    return ((FieldInfo)member).GetValue(target);
                case MemberTypes.Property:
                    try
                    {
                        return ((PropertyInfo)member).GetValue(target, null);
                    }
                    catch (TargetParameterCountException e)
                    {
                        throw new ArgumentException("MemberInfo has index parameters", "member", e);
                    }
                case MemberTypes.Constructor:
                case MemberTypes.Event:
                case MemberTypes.Method:
                case MemberTypes.TypeInfo:
                case MemberTypes.Custom:
                case MemberTypes.NestedType:
                case MemberTypes.All:
                    return null;
                default:
                    throw new ArgumentException("MemberInfo is not of type FieldInfo or PropertyInfo", "member");
            }
        }
    }
}

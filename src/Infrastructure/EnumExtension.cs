/*
 * Reads the DescriptionAttribute text from an enum value's field. It returns an empty string when
 * there is no such attribute or no matching field.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace Fensabex.Infrastructure
{
    public static class EnumExtension
    {
        /// <summary>
        /// 获取枚举中Description(自定义)的属性
        /// </summary>
        /// <returns></returns>
        public static string GetDescription(this Enum em)
        {
            // GetField returns null when ToString does not give a single member name, such as for
            // an undefined numeric value.
            FieldInfo finfo = em.GetType().GetField(em.ToString());
            if (finfo == null)
            {
                return string.Empty;
            }
            else
            {
                object[] objs = finfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
                string str = string.Empty;
                foreach (object info in objs)
                {
                    str = ((DescriptionAttribute)info).Description;
                }
                return str;
            }
        }
    }
}

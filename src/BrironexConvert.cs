using System;

namespace GeneralClass
{
    public static class BrironexConvert
    {
        /// <summary>
        /// Null and DBNull give an empty string.
        /// </summary>
        public static string ToString(object Value)
        {
            return Value == null || Value == DBNull.Value ? "" : Convert.ToString(Value);
        }

        /// <summary>
        /// Null and DBNull give false.
        /// </summary>
        public static bool ToBoolean(object Value)
        {
            return Value != null && Value != DBNull.Value && Convert.ToBoolean(Value);
        }
    }
}

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{
    public static class HealthCenterUtils
    {
        /// <summary>
        /// Flag test: it is true when every flag of the second value is set in the first. For
        /// example, with A=1, B=2 and C=4, HealthCenterUtils.Equals(A|B, B) is true. It must be called
        /// this way: with instance-call syntax, (A|B).Equals(B), C# picks Enum.Equals(object).
        /// </summary>
        public static bool Equals(this HostNodeType hostNodeType1,HostNodeType hostNodeType2)
        {
            if ((hostNodeType1 & hostNodeType2) == hostNodeType2)
            {
                return true;
            }
            return false;
        }
    }
}

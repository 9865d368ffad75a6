/*
 * Declares WCF calls that read and update privacy policy versions, save PrivacyPolicyInfo records
 * and fetch them per user, and check whether a user agreed to a given version. Most calls are
 * scoped by PlicyType and ProductType.
 */
using Kingdee.BOS.BusinessEntity.UserManager;
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts
{
    [ServiceContract]
    public interface ISafeService
    {
        /// <summary>
        /// Takes the policy type as a plain int, unlike the calls that take PlicyType.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetPrivacyPolicyVersion(Context ctx, int type);


        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetPrivacyPolicyVersionInfo(Context ctx, PlicyType type, ProductType protype);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void UpdatePrivacyPolicyVersion(Context ctx, int type);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SavePrivacyPolicyInfo(Context ctx, PrivacyPolicyInfo info);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<PrivacyPolicyInfo> GetUserPrivacyPolicyInfo(Context ctx, long userId, PlicyType type , ProductType protype);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetUserAgreePlicyVersion(Context ctx, long userId,PlicyType type, ProductType protype);

        /// <summary>
        /// curVer comes from the caller rather than being looked up here, and the check is scoped
        /// to the given user id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsAgreeCurPrivacyPolicy(Context ctx, long userId, string curVer, PlicyType type, ProductType protype);
    }
}

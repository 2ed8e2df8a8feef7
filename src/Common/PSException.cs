/*
 * Carries a business-error kind alongside the usual exception message; the kind is set at
 * construction and read back through ExceptionType.
 */
using System;

namespace DormeMex.Common
{
    /// <summary>
    /// 客户端与服务器的业务异常，ExceptionType 说明错误的种类。
    /// </summary>
    [Serializable]
    public class PSException : Exception
    {
        private PSExceptionType _exceptionType;

        /// <summary>
        /// Without a message, the kind's name becomes the message, so NotFound yields the message
        /// NotFound.
        /// </summary>
        public PSException(PSExceptionType type)
            : this(type, type.ToString())
        {
        }

        public PSException(PSExceptionType type, string message)
            : base(message)
        {
            _exceptionType = type;
        }

        public PSExceptionType ExceptionType
        {
            get { return _exceptionType; }
        }
    }

    /// <summary>
    /// 异常类型。服务器错误回复的 Type 属性取这些名称。
    /// </summary>
    public enum PSExceptionType
    {
        /// <summary>
        /// Because the server's error replies carry these names, each member must keep its exact
        /// spelling, since a renamed member would no longer match.
        /// </summary>
        Storage,
        NotFound,
        ExistingData,
        UrlIsWrong,
        UserCredentialsIncorrect,
        AccountIsIncorrectOrNoPermission,
        UserNameEmptyErrorR,
        PropertyNotExists,
        CanNotChangeOwnPermissions,
        ObjectIsCheckedOut,
        ObjectHasBeenCheckedOut,
        MoveCheckedOutFileNotEnabled,
        LimitedFileUploadSize,
        FileTypeIsServerBanType,
        IllegalCharInFileName,
        UploadPath,
        StateNotExist,
        NotFoundStateDefInWorkflowTemplate,
        WorkflowTemplateIllegal,
        ActionNotFoundInTheWorkflowState,
        ServerExcetpion,
        SameNameItemAlreadyExist,
        OutOfLengthLimit,
        SameNamePlanExist,
        DuplicatedNameIsNotAllowed,
        IllegalPropertyValue
    }
}

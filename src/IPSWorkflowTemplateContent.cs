using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace DormeMex.ClientLibrary
{
    /// <summary>
    /// 工作流模板内容: what a workflow template and an instance template read from their content.
    /// </summary>
    public interface IPSWorkflowTemplateContent
    {
        PSWorkflowImage Image { get; }

        CultureInfo CurrentInfo { get; }

        string DisplayName { get; }

        PSWorkflowState FirstState { get; }

        PSWorkflowState GetState(string name);

        Dictionary<string, PSWorkflowState> GetStates();

        PSWorkflowAction GetAction(string name);

        Guid ID { get; }

        XmlNode MetadataSchema { get; }

        string Name { get; }

        Dictionary<string, PSWorkflowState> States { get; }
    }
}

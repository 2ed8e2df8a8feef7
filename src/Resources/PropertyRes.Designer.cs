namespace DormeMex.ClientLibrary.Resources
{
    /// <summary>
    ///   一个强类型的资源类，用于查找本地化的字符串等。
    /// </summary>
    // 此类是由 StronglyTypedResourceBuilder
    // 类通过类似于 ResGen 或 Visual Studio 的工具自动生成的。
    // 若要添加或移除成员，请编辑 .ResX 文件，然后重新运行 ResGen
    // (以 /str 作为命令选项)，或重新生成 VS 项目。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class PropertyRes
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal PropertyRes()
        {
        }

        /// <summary>
        ///   返回此类使用的缓存的 ResourceManager 实例。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DormeMex.ClientLibrary.Resources.PropertyRes", typeof(PropertyRes).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   使用此强类型资源类，为所有资源查找
        ///   重写当前线程的 CurrentUICulture 属性。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   查找类似 属性所属的类别 的本地化字符串。
        /// </summary>
        internal static string Category_Description
        {
            get
            {
                return ResourceManager.GetString("Category_Description", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Culture_Code 的本地化字符串。
        /// </summary>
        internal static string Culture_Code
        {
            get
            {
                return ResourceManager.GetString("Culture_Code", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Description 的本地化字符串。
        /// </summary>
        internal static string Description
        {
            get
            {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 DisPlay_Name 的本地化字符串。
        /// </summary>
        internal static string DisPlay_Name
        {
            get
            {
                return ResourceManager.GetString("DisPlay_Name", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 值不能为空 的本地化字符串。
        /// </summary>
        internal static string Enum_Null
        {
            get
            {
                return ResourceManager.GetString("Enum_Null", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 目前不支持此格式！ 的本地化字符串。
        /// </summary>
        internal static string Format_Not_Supported
        {
            get
            {
                return ResourceManager.GetString("Format_Not_Supported", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 多语言设置 的本地化字符串。
        /// </summary>
        internal static string Multi_Language_Settings
        {
            get
            {
                return ResourceManager.GetString("Multi_Language_Settings", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 属性类别集合 的本地化字符串。
        /// </summary>
        internal static string Property_Category_Collection
        {
            get
            {
                return ResourceManager.GetString("Property_Category_Collection", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 在更新属性时出现错误，属性 {0} 已在限制属性范围内，请检查限制与修改值！ 的本地化字符串。
        /// </summary>
        internal static string Property_Changed_WriteLog
        {
            get
            {
                return ResourceManager.GetString("Property_Changed_WriteLog", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 属性集合 的本地化字符串。
        /// </summary>
        internal static string Property_Collection
        {
            get
            {
                return ResourceManager.GetString("Property_Collection", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 属性约束 的本地化字符串。
        /// </summary>
        internal static string Property_Constrain
        {
            get
            {
                return ResourceManager.GetString("Property_Constrain", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 约束设置 的本地化字符串。
        /// </summary>
        internal static string Property_Constrain_Setings
        {
            get
            {
                return ResourceManager.GetString("Property_Constrain_Setings", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 属性默认值 的本地化字符串。
        /// </summary>
        internal static string Property_Default_Value
        {
            get
            {
                return ResourceManager.GetString("Property_Default_Value", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 属性名称 的本地化字符串。
        /// </summary>
        internal static string Property_Name
        {
            get
            {
                return ResourceManager.GetString("Property_Name", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 可读权限 的本地化字符串。
        /// </summary>
        internal static string Property_Readable_Permissions
        {
            get
            {
                return ResourceManager.GetString("Property_Readable_Permissions", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 属性类型 的本地化字符串。
        /// </summary>
        internal static string Property_Type
        {
            get
            {
                return ResourceManager.GetString("Property_Type", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 可写权限 的本地化字符串。
        /// </summary>
        internal static string Property_Writable_Permissions
        {
            get
            {
                return ResourceManager.GetString("Property_Writable_Permissions", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 属性约束描述 的本地化字符串。
        /// </summary>
        internal static string Propery_Defination
        {
            get
            {
                return ResourceManager.GetString("Propery_Defination", resourceCulture);
            }
        }
    }
}

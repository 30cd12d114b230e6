/*
 * Builds WCF Binding objects from type names listed in the "viewer.bindings" configuration
 * section, lists them in a combo box and lets the user inspect them. On load the list is filled
 * and the first entry selected, which raises the selection handler that puts that binding into the
 * property grid. The button writes the selected binding's element type names into the text box.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;
using System.Text;
using System.ServiceModel.Channels;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace WpfBindingViewer
{
    public partial class BindingViewer : Window
    {
        public BindingViewer()
        {
            // Windows Forms visual styles are switched on before InitializeComponent builds the
            // window's controls.
            System.Windows.Forms.Application.EnableVisualStyles();
            InitializeComponent();
        }

        IList<Binding> CreateBindings()
        {
            List<Binding> bindings = new List<Binding>();

            // When the section is absent or is not a NameValueCollection, custom is null and an
            // empty list is returned; only the values, which are type names, are used.
            System.Collections.Specialized.NameValueCollection custom =
                System.Configuration.ConfigurationManager.GetSection("viewer.bindings") as System.Collections.Specialized.NameValueCollection;

            if (custom != null)
            {
                // 設定値に記述された型名から、Bindingのインスタンスを生成する。
                foreach (string key in custom.AllKeys)
                {
                    bindings.Add(CreateInstance(custom[key]));
                }
            }

            return bindings;
        }

        /// <summary>
        /// Bindingという型から、Bindingのインスタンスを生成する
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        Binding CreateInstance(string type)
        {
            string assemblyName = type;
            Assembly assembly = null;
            // アセンブリが同じ場合は記述を気にしておらず
            // 異なる場合（または他の方法で見つからない）時は、AssemblyQualifiedNameで記述する必要がある。
            if (type.IndexOf(',') > 0)
            {
                // アセンブリ名の部分だけ取得し、アセンブリを読み込む。
                assemblyName = type.Substring(type.IndexOf(',') + 1);
                // The text after the first comma is taken as the assembly name, e.g. "MyAsm" from
                // "Ns.MyBinding,MyAsm".
                assembly = Assembly.Load(new AssemblyName(assemblyName));
            }
            else
            {
                // 同じアセンブリから読み込んでいるのであれば、
                // 実行中のアセンブリを取得する。
                assembly = Assembly.GetExecutingAssembly();
            }

            // Type.GetType returns null for a name it cannot resolve, and Activator.CreateInstance
            // then throws; the type needs a public parameterless constructor, and one that is not
            // a Binding fails the cast.
            return (Binding)Activator.CreateInstance(Type.GetType(type));
        }

        void WriteBindingElements(Binding binding)
        {
            StringBuilder sbTemp = new StringBuilder(256);

            // A header naming the binding comes first, then each element's short type name on its
            // own line; the result replaces the text box's previous content.
            sbTemp.Append(string.Format("*** 現在の構成の{0}のバインディングエレメント ***\n", binding.Name));
            foreach (BindingElement be in binding.CreateBindingElements())
            {
                // 型名を記載しているのみ
                sbTemp.Append(be.GetType().Name);
                sbTemp.Append("\n");
            }

            tbBindingElements.Text = sbTemp.ToString();
        }

        // ウィンドウの読み込みが完了したら、そのタイミングで一度リストを更新にかける
        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            bindingElementPropertyGrid.SelectedObject = null;

            // バインディングの一覧を作るだけなので、
            // ここで完成する
            cbBindings.ItemsSource = CreateBindings();

            // 初期値を一つ選択状態にし、選択状態にあることを明確に示す
            if (cbBindings.Items.Count > 0)
            {
                // Setting the index raises cbBindings_SelectionChanged, which shows the first
                // binding in the property grid.
                cbBindings.SelectedIndex = 0;
            }
        }

        void cbBindings_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            bindingElementPropertyGrid.SelectedObject = cbBindings.SelectedValue;
        }

        void btnShowBindingElements_Click(object sender, RoutedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, e.g. when the configuration listed no
            // bindings.
            if (cbBindings.SelectedIndex >= 0)
            {
                WriteBindingElements((Binding)cbBindings.SelectedValue);
            }
        }
    }
}

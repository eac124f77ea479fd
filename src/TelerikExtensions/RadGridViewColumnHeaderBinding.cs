/*
 * Defines a string HeaderText attached property on grid columns, with an empty string as its
 * default. The header converter and the column order behaviour both read it and fall back to the
 * column's Header when it is empty. Setting it therefore overrides Header as the column's text.
 */
using System.Windows;
using Telerik.Windows.Controls;

namespace Jalbebex.Common.WPF.TelerikExtensions
{
     //simple usage:
    // <UserControl.Resources>
    //    <tlrnExt:ColumnHeaderToStringConverter x:Key="columnHeaderToStringConverter" />
    // </UserControl.Resources> 
    //<telerik:RadGridView.Columns>
    //    <telerik:GridViewDataColumn Header="Klient" UniqueName="ClientID" tlrnExt:RadGridViewColumnHeaderBinding.HeaderText="{tlrn:ExtendedBinding Path=., Converter={StaticResource columnHeaderToStringConverter}}" DataMemberBinding="{tlrn:ExtendedBinding Path=ClientID}">  
    //        .......................
    public static class RadGridViewColumnHeaderBinding
    {
        /// <summary>
        /// The owner type is GridViewColumn, and the accessors accept only columns.
        /// </summary>
        public static readonly DependencyProperty HeaderText = DependencyProperty.RegisterAttached(
            "HeaderText", typeof(string), typeof(GridViewColumn), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.None)); 
 
        public static void SetHeaderText(GridViewColumn dp, string value) 
        { 
            dp.SetValue(HeaderText, value); 
        } 
 
        public static string GetHeaderText(GridViewColumn dp) 
        { 
            return (string)dp.GetValue(HeaderText); 
        } 
    } 
}

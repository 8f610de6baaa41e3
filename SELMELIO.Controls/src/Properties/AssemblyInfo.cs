using System.Windows;

// The default styles of PasswordInputBox and UnderLineNumberRadioButton are in Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

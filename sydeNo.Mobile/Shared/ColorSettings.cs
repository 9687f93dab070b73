namespace sydeNo.Mobile.Shared
{
    public static class ColorSettings
    {
        // ThemeColorGreen and TextColorSecondary of App.xaml
        public const string ButtonEnable = "#39CBB1";
        public const string ButtonDisable = "#757575";
    }
}

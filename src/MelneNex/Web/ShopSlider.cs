namespace MelneNex.Web
{
    /// <summary>A shop's picture slider (HLMall_StoreModule, ModuleID 4): up to five pictures and their links.</summary>
    public class ShopSlider
    {
        /// <summary>How many of the five pictures are set.</summary>
        public int herfNum { get; set; }
        public string SliderPath1 { get; set; }
        public string SliderPath2 { get; set; }
        public string SliderPath3 { get; set; }
        public string SliderPath4 { get; set; }
        public string SliderPath5 { get; set; }
        public string Sliderherf1 { get; set; }
        public string Sliderherf2 { get; set; }
        public string Sliderherf3 { get; set; }
        public string Sliderherf4 { get; set; }
        public string Sliderherf5 { get; set; }
        /// <summary>The pictures' size in pixels.</summary>
        public int SliderElement { get; set; }
    }
}

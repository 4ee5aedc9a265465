namespace AntWar.Model
{
    /// <summary>
    /// Ordinals index the weather icon sprite names, so reordering or inserting values changes the
    /// icons.
    /// </summary>
    public enum SkyType
    {
        /// <remarks/>
        ClearSkies,

        /// <remarks/>
        ScatteredFlurries,

        /// <remarks/>
        ScatteredThunderstorms,

        /// <remarks/>
        ScatteredShowers,

        /// <remarks/>
        PartlyCloudySkies,

        /// <remarks/>
        IceStorm,

        /// <remarks/>
        Snow,

        /// <remarks/>
        HailStorm,

        /// <remarks/>
        SevereThunderstorms,

        /// <remarks/>
        Rain,

        /// <remarks/>
        CloudySkies
    }
}

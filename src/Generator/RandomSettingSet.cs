namespace Generator {
    public struct RandomSettingSet {
        public int gridSize; //Multiple of 2 to make things easier.
        public int amount;
        /// <summary>
        /// The struct holds no checks. Limits such as colourMin not exceeding colourMax, or an even
        /// gridSize, must be kept by whoever fills it.
        /// </summary>
        public int colourMin;
        public int colourMax;
        public int bridgeMax;
        public float bridgeFreq;
        public float mulitEndFreq;
        public int pickupMax;
        public float pickupFreq;
        public int rBlockMax;
        public float rBlockFreq;
        public float templateFreq; //Just so that the whole thing doesn't consist of random entries
    }
}

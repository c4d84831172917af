/*
 * Stores per-satellite readings (id, elevation, azimuth, signal strength) in a plain mutable
 * class, and keeps twelve integers in a struct that can only be read by index. Satellite keeps
 * whatever its constructor or setters are given and checks no ranges. SatelliteArray maps indexes
 * 0 to 11 onto separate fields and throws for any other index, while Count is the constant 12.
 */
using System;


using Microsoft.WindowsCE.Forms;

namespace Microsoft.WindowsMobile.Samples.Location
{
    public class Satellite
    {
        private int id;
        private int elevation;
        private int azimuth;
        private int signalStrength;

        /// <summary>
        /// All four values stay zero until they are set through the properties.
        /// </summary>
        public Satellite()
        {
          //default constructor 
        }

        public Satellite(int id, int elevation, int azimuth, int signalStrength)
        {
            this.id = id;
            this.elevation = elevation;
            this.azimuth = azimuth;
            this.signalStrength = signalStrength;
        }

        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public int Elevation
        {
            get
            {
                return elevation; 
            }
            set
            {
                elevation = value;
            }
        }

        public int Azimuth
        {
            get
            {
                return azimuth;
            }
            set
            {
                azimuth = value;
            }
        }

        public int SignalStrength
        {
            get
            {
                return signalStrength;
            }
            set
            {
                signalStrength = value;
            }
        }
    }


      /// <summary>
      /// Twelve separate int fields keep the struct a fixed size with no array reference; the
      /// indexer is the only way to read them.
      /// </summary>
      internal struct SatelliteArray
      {
        private int v0;
        private int v1;
        private int v2;
        private int v3;
        private int v4;
        private int v5;
        private int v6;
        private int v7;
        private int v8;
        private int v9;
        private int v10;
        private int v11;

        public int Count
        {
          get
          {
            // The result does not depend on the stored values, so it matches the indexer's valid
            // range of 0 to 11.
            return 12;
          }
        }

        public int this[int value]
        {
          get
          {
            // For example, this[3] returns v3, while this[12] or this[-1] falls to the default
            // case and throws.
            switch (value)
            {
            case 0:
              return this.v0;
            case 1:
              return this.v1;
            case 2:
              return this.v2;
            case 3:
              return this.v3;
            case 4:
              return this.v4;
            case 5:
              return this.v5;
            case 6:
              return this.v6;
            case 7:
              return this.v7;
            case 8:
              return this.v8;
            case 9:
              return this.v9;
            case 10:
              return this.v10;
            case 11:
              return this.v11;
            default:
              throw new ArgumentOutOfRangeException("value must be 0 - 11");
            }
          }
        }
      }
}

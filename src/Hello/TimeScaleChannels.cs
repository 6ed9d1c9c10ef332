/*
 * Lets separate callers each own a named time-scale channel and combines all the channels into
 * Unity's Time.timeScale as their product. Names and values live in two parallel lists kept in
 * step, so index i in one matches index i in the other. Reset clears both lists and restores a
 * time scale of 1.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;




namespace Hello
{
    public static class TimeScaleChannels
    {
        static List<string> names = new List<string>();
        static List<float> values = new List<float>();

        public static string ToString()
        {
            var ret = new StringBuilder( "TimeScaleChannels\n" );

            for ( int i = 0; i < values.Count; i++ )
            {
                ret.Append( "channel: " );
                ret.Append( names[i] );
                ret.Append( "\ttimeScale: " );
                ret.Append( values[i] );
                ret.Append( '\n' );
            }

            ret.Append( "TimeScale " );
            ret.Append( Time.timeScale );
            return ret.ToString();
        } //ToString()

        static void Resolve()
        {
            // With no channels the global time scale is left alone; otherwise channels of 0.5 and
            // 0.2 give 0.1.
            if ( values.Count > 0 )
            {
                Time.timeScale = 1;
                for ( int i = 0; i < values.Count; i++ )
                    Time.timeScale *= values[i];
            }
        } //Resolve()

        public static void SetTimeScale( string pChannel, float pTimeScale )
        {
            int ix = names.IndexOf( pChannel );
            // An unknown channel is appended to both lists together, which keeps the indexes
            // aligned.
            if ( ix == -1 )
            {
                values.Add( pTimeScale );
                names.Add( pChannel );
            }
            else
                values[ix] = pTimeScale;

            Resolve();
        } //SetTimeScale()

        public static float GetTimeScale( string pChannel )
        {
            int ix = names.IndexOf( pChannel );
            if ( ix == -1 )
            {
                // Reading an unknown channel registers it at 1, which leaves the product
                // unchanged, so Resolve is not needed.
                values.Add( 1 );
                names.Add( pChannel );
                return 1;
            }

            return values[ix];
        } //GetTimeScale()

        public static void Reset()
        {
            names = new List<string>();
            values = new List<float>();
            Time.timeScale = 1;
        } //Reset()
    } //class
} //ns

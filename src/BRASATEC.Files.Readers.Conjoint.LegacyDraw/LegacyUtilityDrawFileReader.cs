/*
 * Reads respondent draw records one at a time from a token stream opened on a .dra file. Each
 * ReadNextDraw call reads five header tokens: respondent, fit, merged-variable count, utility
 * count and none flag. It then reads the merged-variable tokens and the utilities, so records must
 * be read in order from the one shared reader. Validation errors report the reader's current line
 * and token position. Close and Dispose release the underlying reader.
 */
using System;
using System.Globalization;
using BRASATEC.Extensions.Core;

namespace BRASATEC.Files.Readers.Conjoint.LegacyDraw
{
    public class LegacyUtilityDrawFileReader : IDisposable
    {
        public static readonly string FileFilter = "Draw File (*.dra)|*.dra";
        public static readonly string FileExtension = ".dra";

        /// <summary>
        /// Shared token cursor that every ReadNextDraw call advances, so a record that throws
        /// midway leaves the position inside that record.
        /// </summary>
        private readonly TokenFileReader.TokenFileReader _dataFile;

        public LegacyUtilityDrawFileReader( string fileName )
        {
            this._dataFile = TokenFileReader.TokenFileReader.Open( fileName );

            // Construction fails here instead of leaving an instance with no underlying reader.
            if ( this._dataFile is null ) {
                throw new NullReferenceException( "The data file is null" );
            }
        }

        /// <summary>
        /// Returns false only when the respondent token is null, which is taken as the end of the
        /// data; the out values then keep their defaults. Any other invalid token throws.
        /// </summary>
        public bool ReadNextDraw( out int respID, out int draw, out double fit, out bool none, out double[] utilities )
        {
            respID = 0;
            draw = 0;
            fit = 0;
            none = false;
            utilities = null;

            var respIDString = this._dataFile.GetNextToken();

            if ( respIDString is null ) {
                return false;
            }

            if ( !respIDString.IsPositiveInteger() ) {
                throw new Exception( $"The respondent number {respIDString} on line {this._dataFile.Line}, position {this._dataFile.Token} is not valid." );
            }

            respID = Convert.ToInt32( respIDString );

            var fitString = this._dataFile.GetNextToken();

            if ( !fitString.IsNumber( CultureInfo.InvariantCulture, false ) ) {
                throw new Exception( $"The fit statistic {fitString} on line {this._dataFile.Line}, position {this._dataFile.Token} is not valid." );
            }

            // Fit is stored in thousandths, so a token of 850 yields 0.85.
            fit = Convert.ToDouble( fitString, CultureInfo.InvariantCulture ) / 1000;

            var mergedVarCountString = this._dataFile.GetNextToken();

            if ( !mergedVarCountString.IsPositiveInteger() ) {
                throw new Exception( $"The number of merged variables {mergedVarCountString} on line {this._dataFile.Line}, position {this._dataFile.Token} is not valid." );
            }

            var mergedVarCount = Convert.ToInt32( mergedVarCountString );

            var utilityCountString = this._dataFile.GetNextToken();

            if ( !utilityCountString.IsPositiveInteger() ) {
                throw new Exception( $"The number of utilities {utilityCountString} on line {this._dataFile.Line}, position {this._dataFile.Token} is not valid." );
            }

            var utilityCount = Convert.ToInt32( utilityCountString );

            var noneString = this._dataFile.GetNextToken();

            if ( !noneString.IsPositiveInteger() ) {
                throw new Exception( $"The none option {noneString} on line {this._dataFile.Line}, position {this._dataFile.Token} is not valid." );
            }

            // Any nonzero flag value sets none to true.
            none = Convert.ToInt32( noneString ) != 0;

            // With one merged variable, its token is the draw number; if that token is not a
            // positive integer, draw stays 0 but the token is still consumed. With several, their
            // tokens are skipped so the utilities are read from the right place.
            if ( mergedVarCount == 1 ) {
                var drawString = this._dataFile.GetNextToken();

                if ( drawString.IsPositiveInteger() ) {
                    draw = Convert.ToInt32( drawString );
                }
            }
            else if ( mergedVarCount > 0 ) {
                for ( var i = 0; i < mergedVarCount; i++ ) {
                    this._dataFile.GetNextToken();
                }
            }

            // The array is sized from the header count, so a successful read returns exactly that
            // many utilities.
            utilities = new double[utilityCount];

            for ( var i = 0; i < utilityCount; i++ ) {
                var utilityString = this._dataFile.GetNextToken();

                if ( !utilityString.IsNumber( CultureInfo.InvariantCulture, false ) ) {
                    throw new Exception( $"The utility {utilityString} on line {this._dataFile.Line}, position {this._dataFile.Token} is not valid." );
                }

                utilities[i] = Convert.ToDouble( utilityString, CultureInfo.InvariantCulture );
            }

            return true;
        }

        public void Close()
        {
            this._dataFile?.Close();
        }

        #region IDisposable

        /// <summary>
        /// Delegates to Close, so disposing and closing have the same effect.
        /// </summary>
        public void Dispose()
        {
            this.Close();
        }

        #endregion
    }
}

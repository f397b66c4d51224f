/*
 * Lays out the marks of a horizontal page indicator as line segments, each with a start point, an
 * end point and a colour. Page numbers start at 1 and may be fractional. The whole part picks the
 * long, active-coloured mark, and the fraction moves length and colour from that mark to the next
 * one. The row is centred on the canvas.
 */
using System.Collections.Generic;
using SkiaSharp;

namespace Finetuner.Controls.Layouts.GoalsHorizontalCollectionView.Helper
{
    public class CoordinatesCalculationHelper
    {
        /// <summary>
        /// The second tuple element is the segment's end point, not its length.
        /// </summary>
        public static IEnumerable<(SKPoint position, SKPoint length, SKColor color)> GetLocations(
			float activePage, 
			int numberOfPages, 
			float spacing, 
			float lengthOfInactive, 
			float lengthOfActive, 
			float yPosition, 
			float indicatorHeight,
			float lengthOfCanvas,
			SKColor activeColor,
			SKColor inactiveColor)
		{
			var resultingList = new List<(SKPoint position, SKPoint length, SKColor color)>();

			// Example: activePage 2.25 gives index 2 and fraction 0.25.
			int activePageIndex = (int)activePage;
			float fractionalValueOfActiveIndicator = activePage - activePageIndex;

			var lengthOfSpaces = spacing * numberOfPages;
			var lengthOfIndicators = lengthOfInactive * (numberOfPages - 1) + lengthOfActive;
			// indicatorHeight is counted once per page in the total width, but no segment is given
			// that length.
			var lengthOfLineForActiveIndicator = indicatorHeight * numberOfPages;

			var overallLength = lengthOfSpaces + lengthOfIndicators + lengthOfLineForActiveIndicator;
			var emptySpace = lengthOfCanvas - overallLength;

			// If the content is wider than the canvas, this is negative and the row starts off the
			// left edge.
			var xBegin = emptySpace / 2;

			var currentPosition = new SKPoint(xBegin, yPosition);

			for (int currentPageIndex = 1; currentPageIndex <= numberOfPages; currentPageIndex++)
			{
				currentPosition += new SKPoint(spacing, 0);

				// With fraction 0.25, lengthOfActive 96 and lengthOfInactive 0, this mark is 72
				// long and the next is 24. The pair always shares exactly one lengthOfActive.
				if (currentPageIndex == activePageIndex)
				{
					var percentageOfWayToEnd = 1 - fractionalValueOfActiveIndicator;
					var newEndPoint = currentPosition + new SKPoint(lengthOfInactive + lengthOfActive * percentageOfWayToEnd, 0);
					resultingList.Add((currentPosition, newEndPoint, GetInterpolatedColor(activeColor, inactiveColor, 1- percentageOfWayToEnd)));
                    currentPosition = newEndPoint;
				}
				else if (currentPageIndex == activePageIndex + 1) 
				{
					var percentageOfWayToEnd = fractionalValueOfActiveIndicator;
					var newEndPoint = currentPosition + new SKPoint(lengthOfInactive + lengthOfActive * percentageOfWayToEnd, 0);
					resultingList.Add((currentPosition, newEndPoint, GetInterpolatedColor(activeColor, inactiveColor, 1 - percentageOfWayToEnd)));
					currentPosition = newEndPoint;
				}
				else
				{
					var newEndPoint = currentPosition + new SKPoint(lengthOfInactive, 0);
					resultingList.Add((currentPosition, newEndPoint, inactiveColor));
					currentPosition = newEndPoint;
				}
			}

			return resultingList;
		}

		/// <summary>
		/// Because the weight is squared, the colour stays near start for small weights. For
		/// example, weight 0.5 moves only a quarter of the way. Alpha is not taken from the inputs.
		/// </summary>
		public static SKColor GetInterpolatedColor(SKColor start, SKColor end, float weight)
		{
			return new SKColor(
				       (byte)((end.Red - start.Red) * weight * weight + start.Red), 
				       (byte)((end.Green - start.Green) * weight * weight + start.Green),
					   (byte)((end.Blue - start.Blue) * weight * weight + start.Blue)
				    );
		}
	}
}

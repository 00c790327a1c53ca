/*
 * Pins down how ValueComparator.Compare treats its two values, an operator name and a data type.
 * Text operators match without regard to case and take '%' as their only wildcard, while typed
 * operators convert both values before comparing, with the data type deciding which parts of a
 * date and time count.
 */
using System;
using SelriVex.Rules;
using SelriVex.Storage;
using Xunit;

namespace Enterprise.Tests
{
    public class ValueComparatorTests
    {
        [Fact]
        public void TextOperatorsTreatSecondValueAsPatternAndFirstAsNeedle()
        {
            // LIKE: the second value is the pattern; '%' is a wildcard, '.' is literal.
            Assert.True(ValueComparator.Compare("Invoice 2024.pdf", "inv%.PDF", "LIKE", DataType.STRING));
            Assert.False(ValueComparator.Compare("abc", "a.c", "LIKE", DataType.STRING));
            Assert.True(ValueComparator.Compare("abc", "x%z", "NOTLIKE", DataType.STRING));
            // '+' has no special meaning in the pattern.
            Assert.True(ValueComparator.Compare("C++ Primer", "c++%", "LIKE", DataType.STRING));

            // IN: the first value is looked for in the second, '.' in it is literal.
            Assert.True(ValueComparator.Compare("b", "a,b,c", "IN", DataType.STRING));
            Assert.False(ValueComparator.Compare("x.y", "xzy", "IN", DataType.STRING));
            Assert.True(ValueComparator.Compare("d", "a,b,c", "NOTIN", DataType.STRING));
            // only whole items count
            Assert.False(ValueComparator.Compare("b", "abc,d", "IN", DataType.STRING));
            // The space after the comma is ignored, so ' C++' counts as the item C++.
            Assert.True(ValueComparator.Compare("C++", "Java, C++", "IN", DataType.STRING));
        }

        [Fact]
        public void TypedOperatorsCompareNumbersDatesAndNulls()
        {
            // The string "10" is read as an integer, and 5 < 10.
            Assert.True(ValueComparator.Compare(5, "10", "LESSTHAN", DataType.INTEGER));
            Assert.True(ValueComparator.Compare(2.5, 3L, "LESSTHAN", DataType.DOUBLE));
            Assert.False(ValueComparator.Compare(2.5, 2.4, "LESSTHANEQUALS", DataType.CURRENCY));

            var morning = new DateTime(2024, 5, 1, 8, 0, 0);
            var evening = new DateTime(2024, 5, 1, 17, 30, 0);
            // DATE compares only the day, so 08:00 and 17:30 on the same date are equal.
            Assert.True(ValueComparator.Compare(morning, evening, "EQUAL", DataType.DATE));
            Assert.True(ValueComparator.Compare(morning, evening, "LESSTHAN", DataType.DATETIME));
            // TIME compares only the time of day: 17:30 is after 08:00 even though the second
            // value falls a day later.
            Assert.True(ValueComparator.Compare(evening, morning.AddDays(1), "GREATERTHAN", DataType.TIME));

            Assert.True(ValueComparator.Compare(null, null, "ISNULL", DataType.DATE));
            // For STRING an empty string counts as null.
            Assert.True(ValueComparator.Compare("", null, "ISNULL", DataType.STRING));
            Assert.False(ValueComparator.Compare("x", null, "ISNULL", DataType.STRING));
        }
    }
}

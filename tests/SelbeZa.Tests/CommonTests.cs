/*
 * Checks the static helpers of common through direct calls, asserting both the return value and
 * any ref or out result. The helpers covered read numbers from the start or end of a string, test
 * bit flags, match and remove wildcard patterns, scale ratios, convert full-width text and
 * round-trip a registry setting. The shared static err_msg is cleared before the one check that
 * reads it. The registry fact builds a fresh tool name each run so its keys never meet those of an
 * earlier run.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace SelbeZa.Tests
{
    public class CommonTests
    {
        [Fact]
        public void Leading_numbers_are_read_with_their_length()
        {
            int i = -1;
            long l = -1;
            float f = -1;
            // The return value is how many characters were read from the start. "42abc" gives 2
            // and stores 42, and text with no leading digits gives 0. "99999999999" exceeds the
            // int range and gives 0, while the long reader accepts those 11 digits.
            Assert.Equal(2, common.int_str_judge("42abc", ref i));
            Assert.Equal(42, i);
            Assert.Equal(0, common.int_str_judge("abc", ref i));
            Assert.Equal(0, common.int_str_judge("99999999999", ref i));
            Assert.Equal(11, common.long_str_judge("12345678901x", ref l));
            Assert.Equal(12345678901L, l);
            // The float reader stops at the second dot, so "1.5.2" reads 3 characters as 1.5. A
            // lone "." reads nothing and gives 0.
            Assert.Equal(3, common.float_str_judge("1.5.2", ref f));
            Assert.Equal(1.5f, f);
            Assert.Equal(0, common.float_str_judge(".", ref f));
        }

        [Fact]
        public void Last_number_is_read_from_the_end_or_minus_one()
        {
            // Only the trailing run of digits is read: "file_7" gives 7 and an all-digit string
            // gives its whole value. With no trailing digits the result is -1.
            Assert.Equal(123, common.get_last_int("abc123"));
            Assert.Equal(7, common.get_last_int("file_7"));
            Assert.Equal(456, common.get_last_int("456"));
            Assert.Equal(-1, common.get_last_int("abc"));
        }

        [Fact]
        public void Bit_helpers_pick_names_and_match_flags()
        {
            // Mask 5 is binary 101, so bits 0 and 2 pick "A" and "C", which are joined with "、".
            Assert.Equal("A、C", common.bit_str_get(new[] { "A", "B", "C" }, 5));
            bool result = false;
            // As the cases show, the return is true when either mask is set in the value, and
            // result tells whether the first mask is set. For 3 both hold, for 2 only mask 2 is
            // set, and for 4 neither mask is set.
            Assert.True(common.bit_match(3, 1, 2, ref result));
            Assert.True(result);
            Assert.True(common.bit_match(2, 1, 2, ref result));
            Assert.False(result);
            Assert.False(common.bit_match(4, 1, 2, ref result));
            // 6 & 3 is 2, which is nonzero, so the result is true. 4 & 3 is 0, so the result is
            // false.
            Assert.True(common.any_bit_match(6, 3));
            Assert.False(common.any_bit_match(4, 3));
            // The value must have the first mask set and the second clear. 1 passes, while 3 fails
            // because bit 2 is also set.
            Assert.True(common.bit_true_and_false_match(1, 1, 2));
            Assert.False(common.bit_true_and_false_match(3, 1, 2));
        }

        [Fact]
        public void Wildcards_match_check_and_remove()
        {
            // "*" spans any run, so "abcyz" fits with "c" in between. "abz" is too short to hold
            // both ends of the pattern. With a list, one matching pattern is enough.
            Assert.True(common.wild_str_match("abcyz", "ab*yz"));
            Assert.False(common.wild_str_match("abz", "ab*yz"));
            Assert.True(common.wild_str_match("abc", new List<string> { "x*", "*bc" }));

            Assert.True(common.wild_str_check(false, true, true, "**abc"));
            Assert.True(common.wild_str_check(false, true, true, "a*c"));
            // err_msg is static, so it is emptied first so that text left by an earlier call can't
            // satisfy the check below.
            common.err_msg = string.Empty;
            Assert.False(common.wild_str_check(false, true, true, "*a*"));
            Assert.Contains("「*」の設定方法に誤りがあります", common.err_msg);

            // The span matched by "a*b" is cut out, so "xaYbz" becomes "xz". With the last flag
            // true, "File_Copy(1)" loses "_Copy(1)" regardless of case and comes back lower-cased
            // as "file".
            Assert.Equal("xz", common.wild_str_change(new List<string> { "a*b" }, false, null, false, "xaYbz"));
            Assert.Equal("file", common.wild_str_change(new List<string> { "_copy*", "(1)" }, false, null, true, "File_Copy(1)"));
            // The input is worked on in separator-split parts. "barX" matches "*X" and is dropped.
            // "key:*" takes "key:" together with the following "val" as one hit, and the last
            // argument "-" is put in its place.
            Assert.Equal("foo baz", common.outsize_str_delete("foo barX baz", new List<string> { "*X" }, new[] { ' ' }, false, false, null, string.Empty));
            Assert.Equal("a - rest", common.outsize_str_delete("a key: val rest", new List<string> { "key:*" }, new[] { ' ' }, false, false, null, "-"));
        }

        [Fact]
        public void Wildcard_removal_takes_a_whole_leading_double_star_hit_and_skips_empty_patterns_and_input()
        {
            // A pattern led by "**" removes everything up to and including its hit. That covers
            // "xx" here and, in outsize_str_delete, also the earlier space-separated parts "a b".
            Assert.Equal("yy", common.wild_str_change(new List<string> { "**ab" }, false, null, false, "xxabyy"));
            Assert.Equal("yy", common.outsize_str_delete("a b xxabyy", new List<string> { "**ab" }, new[] { ' ' }, false, false, null, string.Empty));
            // Patterns made only of stars, or empty, remove nothing, and empty input comes back
            // empty.
            Assert.Equal("abc", common.wild_str_change(new List<string> { "**", "*", "" }, false, null, false, "abc"));
            Assert.Equal(string.Empty, common.wild_str_change(new List<string> { "x" }, true, null, true, string.Empty));
            Assert.Equal(string.Empty, common.outsize_str_delete(string.Empty, new List<string> { "x" }, new[] { ' ' }, true, true, null, string.Empty));
        }

        [Fact]
        public void Ratio_is_scaled_to_whole_numbers_or_refused_past_the_int_range()
        {
            int x, y;
            // 1.5 : 2 is scaled by ten to 15 : 20. 1/3 can't be made whole before leaving the int
            // range, so the call returns false with both outs set to -1.
            Assert.True(common.ratio_double_to_int(1.5, 2, out x, out y));
            Assert.Equal(new[] { 15, 20 }, new[] { x, y });
            Assert.False(common.ratio_double_to_int(1.0 / 3, 0.5, out x, out y));
            Assert.Equal(new[] { -1, -1 }, new[] { x, y });
        }

        [Fact]
        public void Full_width_text_turns_half_width_and_counts_double()
        {
            // Full-width letters, digits and "－" become half-width, and the half-width "x" is
            // kept. Empty input returns null, and "[bad" as the second argument gives an empty
            // string.
            Assert.Equal("AB12-x", common.hankaku_change("ＡＢ１２－x", null));
            Assert.Null(common.hankaku_change(string.Empty, null));
            Assert.Equal(string.Empty, common.hankaku_change("ＡＢ", "[bad"));

            // With 2 as the second argument, "aあ" measures 6.
            Assert.Equal(6, common.get_string_width("aあ", 2));
            // The digits before and after the first dot are kept and later dots are dropped, so
            // "v1.2.3" gives 1.23. Text with no number gives 0.
            Assert.Equal(1.23f, common.decimal_string_to_float("v1.2.3"));
            Assert.Equal(0f, common.decimal_string_to_float("none"));
            Assert.Equal("a,b", common.listString_to_String(new List<string> { "a", "b" }, ","));
        }

        [Fact]
        public void Registry_setting_is_read_back_and_a_missing_key_is_false()
        {
            // A GUID-based name keeps each run's registry key separate, so version "2.00" was
            // never written and its read returns false.
            string tool = "RegTest" + Guid.NewGuid().ToString("N");
            Assert.True(common.set_setting_reg(tool, "1.00", "path", @"C:\data"));
            string value = null;
            Assert.True(common.get_setting_reg(tool, "1.00", "path", ref value));
            Assert.Equal(@"C:\data", value);
            Assert.False(common.get_setting_reg(tool, "2.00", "path", ref value));
        }
    }
}

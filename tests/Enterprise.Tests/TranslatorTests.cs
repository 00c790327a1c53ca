/*
 * Dic.Init is checked for German translations, for a fallback to "std" with an empty list on an
 * unknown code, and for a non-null result on each listed language.
 */
using System.Linq;
using Translator;
using Xunit;

namespace Enterprise.Tests
{
    public class TranslatorTests
    {
        [Fact]
        public void InitLoadsLanguageAndFallsBackToStd()
        {
            var de = Dic.Init("de");
            Assert.Equal("de", Dic.CurrentLanguage);
            Assert.Contains(de, t => t.Key == "Cancel" && t.LangTranslation == "Abbrechen");

            var std = Dic.Init("xx");
            Assert.Equal("std", Dic.CurrentLanguage);
            Assert.Empty(std);
            Assert.All(Dic.allLangs.Keys, code => Assert.NotNull(Dic.Init(code)));
        }
    }
}
